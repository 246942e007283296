namespace ElvoTor.CustomControls.Fragments
{
    using System;
    using System.Windows.Controls;
    using ElvoTor.Types.Fragments;

    /// <summary>
    /// A part of the main window's content (a list, the lockchart, the settings) with its own view
    /// model.
    /// </summary>
    public class Fragment : UserControl, IDisposable
    {
        #region Constructor
        public Fragment(string fragmentID, FragmentType fragmentType)
        {
            FragmentID = fragmentID;
            FragmentType = fragmentType;
        }
        #endregion

        #region Public Properties
        public string FragmentID { get; private set; }

        public FragmentType FragmentType { get; private set; }
        #endregion

        #region Public Methods
        public virtual void Dispose()
        {
        }
        #endregion
    }
}
