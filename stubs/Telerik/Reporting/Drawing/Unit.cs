// Stand-in for Telerik Reporting's measure (Telerik Reporting is served by no registry here).
namespace Telerik.Reporting.Drawing
{
    /// <summary>
    /// A length on a report page, in points.
    /// </summary>
    public struct Unit
    {
        private Unit(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public static Unit Point(double value)
        {
            return new Unit(value);
        }

        public override string ToString()
        {
            return Value + "pt";
        }
    }
}
