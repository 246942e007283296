namespace ElvoTor.Managers.BackwardsStorage.Types
{
    /// <summary>
    /// The kind of file a stored compatibility document was imported from
    /// </summary>
    public enum BackwardsStorageDocumentType : byte
    {
        None = 0,
        XML = 1,
        ELS = 2,
        A2B = 3,
    }
}
