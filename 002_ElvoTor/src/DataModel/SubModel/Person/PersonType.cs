namespace ElvoTor.DataModel.SubModel.Person
{
    /// <summary>
    /// Kind of person.
    /// </summary>
    public enum PersonType : byte
    {
        Employee = 0,
        Visitor = 1
    }
}
