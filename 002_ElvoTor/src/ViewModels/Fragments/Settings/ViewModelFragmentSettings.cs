namespace ElvoTor.ViewModels.Fragments.Settings
{
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the settings fragment.
    /// </summary>
    public class ViewModelFragmentSettings : ViewModelFragment
    {
    }
}
