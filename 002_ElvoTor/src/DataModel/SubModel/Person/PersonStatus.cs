namespace ElvoTor.DataModel.SubModel.Person
{
    /// <summary>
    /// Whether a person is still active.
    /// </summary>
    public enum PersonStatus : byte
    {
        None = 0,
        Active = 1,
        Inactive = 2
    }
}
