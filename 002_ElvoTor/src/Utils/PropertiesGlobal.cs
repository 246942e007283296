namespace ElvoTor.Utils
{
    using System;
    using System.IO;

    /// <summary>
    /// Settings that the whole program shares.
    /// </summary>
    public static class PropertiesGlobal
    {
        #region Public Properties
        /// <summary>
        /// The font file that list texts are measured with: the system's Arial.
        /// </summary>
        public static string FontFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf"); }
        }
        #endregion
    }
}
