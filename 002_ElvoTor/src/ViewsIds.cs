namespace ElvoTor
{
    /// <summary>
    /// IDs of the firmware upgrade session views.
    /// </summary>
    public static class ViewsIds
    {
        public const string ViewUpgradeFirmwareSessionsCardId = "ViewUpgradeFirmwareSessionsCard";
        public const string ViewUpgradeFirmwareSessionDetailsCardId = "ViewUpgradeFirmwareSessionDetailsCard";
    }
}
