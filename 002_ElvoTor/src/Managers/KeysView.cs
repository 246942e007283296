namespace ElvoTor.Managers
{
    /// <summary>
    /// IDs of the views that the backup restore opens.
    /// </summary>
    public static class KeysView
    {
        public const string KEY_VIEW_SUPPORTCODE = "VIEW_NAME_SUPPORT_CODE";
        public const string KEY_VIEW_LICENSEFEATURES = "VIEW_NAME_LICENSE_FEATURES";
    }
}
