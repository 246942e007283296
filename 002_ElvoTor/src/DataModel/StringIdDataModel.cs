namespace ElvoTor.DataModel
{
    /// <summary>
    /// Language keys of the data model texts.
    /// </summary>
    public static class StringIdDataModel
    {
        public const string CylinderNeedReprogramming = "CylinderNeedReprogramming";
    }
}
