// Stand-in for Telerik's grid column length (Telerik UI for WPF is served by no registry here),
// carried by WPF's DataGridLength.
namespace Telerik.Windows.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// The width of a grid column.
    /// </summary>
    public struct GridViewLength
    {
        public GridViewLength(double value, GridViewLengthUnitType type)
        {
            Length = new DataGridLength(value, (DataGridLengthUnitType)type);
        }

        internal GridViewLength(DataGridLength length)
        {
            Length = length;
        }

        internal DataGridLength Length { get; }

        /// <summary>
        /// The width in pixels as last laid out (the set value for a pixel width).
        /// </summary>
        public double DisplayValue
        {
            get { return Length.DisplayValue; }
        }
    }
}
