namespace ElvoTor.Utils
{
    using System.Drawing;

    /// <summary>
    /// Measures how wide a text is drawn.
    /// </summary>
    public class StringMeasurer
    {
        #region Public Methods
        /// <summary>
        /// The width of the text in the font, plus the padding given.
        /// </summary>
        public float MeasureString(Graphics graphics, string text, Font font, float padding)
        {
            return graphics.MeasureString(text ?? "", font).Width + padding;
        }
        #endregion
    }
}
