using System.Windows.Controls;

namespace ElvoTor.Fragments.Schedule
{
    /// <summary>
    /// The schedule editor (ViewModelFragmentSchedule) of the cards that host it.
    /// </summary>
    public partial class FragmentSchedule : UserControl
    {
        #region Constructor
        public FragmentSchedule()
        {
            InitializeComponent();
        }
        #endregion
    }
}
