namespace ElvoTor.Managers.Fragments.DataModel
{
    using ElvoTor.CustomControls.Fragments;

    /// <summary>
    /// A place of a window where fragments are shown, with the one shown now.
    /// </summary>
    public class FragmentSlotInformation
    {
        public FragmentSlotInformation(string slotID)
        {
            SlotID = slotID;
        }

        public string SlotID { get; private set; }

        public Fragment CurrentFragment { get; set; }
    }
}
