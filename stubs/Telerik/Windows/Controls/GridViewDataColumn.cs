// Stand-in for Telerik's bound grid column (Telerik UI for WPF is served by no registry here).
namespace Telerik.Windows.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// A grid column that shows one property of each row.
    /// </summary>
    public class GridViewDataColumn : GridViewColumn
    {
        #region Properties

        public Binding DataMemberBinding
        {
            get { return Binding as Binding; }
            set { Binding = value; }
        }

        public GridViewValidationMode ValidatesOnDataErrors { get; set; }

        /// <summary>
        /// Applied to the text box the cell edits in.
        /// </summary>
        public Style EditorStyle
        {
            get { return EditingElementStyle; }
            set { EditingElementStyle = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The path of the property the column is bound to.
        /// </summary>
        public string GetDataMemberName()
        {
            return DataMemberBinding?.Path?.Path;
        }

        #endregion
    }
}
