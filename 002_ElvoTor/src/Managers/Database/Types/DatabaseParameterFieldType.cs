namespace ElvoTor.Managers.Database.Types
{
    /// <summary>
    /// Types of the parameters of queries and commands
    /// </summary>
    public enum DatabaseParameterFieldType
    {
        Integer,
        String,
        DateTime,
        Boolean,
        Byte,
        ByteArray,
        Double
    }
}
