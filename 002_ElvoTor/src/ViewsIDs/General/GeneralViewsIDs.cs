namespace ElvoTor.ViewsIDs.General
{
    /// <summary>
    /// IDs of the general views.
    /// </summary>
    public static class GeneralViewsIDs
    {
        public const string SECViewSplash = "ViewSplash";
    }
}
