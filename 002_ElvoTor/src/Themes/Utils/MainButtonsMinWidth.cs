namespace ElvoTor.Themes.Utils
{
    /// <summary>
    /// Sets the default and minimal width of the main buttons for commonly used tasks & information
    /// and creates a space for shorter texts in resolutions smaller than MinResolution.
    /// </summary>
    public static class MainButtonsMinWidth
    {

        /// <summary>
        /// Default width of each main button, 30 wider than MinWidth.
        /// </summary>
        public static readonly int NormalWidth = 180;
        public static readonly int MinWidth = 150;

        /// <summary>
        /// Screen width below which buttons fall back to MinWidth and shorter texts are used.
        /// </summary>
        public static readonly int MinResolution = 1200;


    }

    /// <summary>
    /// Sets default and minimal width of the columns in listviews etc.
    /// </summary>
    public static class ColumnsMinWidth
    {
        public static readonly int MinWidth = 25;
        public static readonly int KeyTypeMinWidth = 80;
        public static readonly int LockchartKeyTypeMinWidth = 70;
        public static readonly int LockchartCylinderTypeMinWidth = 60;
    }

    /// <summary>
    /// Sets the height of the rows holding buttons.
    /// </summary>
    public static class ButtonsRowHeight
    {
        /// <summary>
        /// Height of each row that holds buttons, matching the button size above.
        /// </summary>
        public static readonly int RowHeight = 60;
    }
}
