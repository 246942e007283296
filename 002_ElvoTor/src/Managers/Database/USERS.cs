namespace ElvoTor.Managers.Database
{
    /// <summary>
    /// Parameter names of the users' stored procedures
    /// </summary>
    public static class USERS
    {
        public const string IDSYSTEM = "idSystem";
        public const string ID = "id";
    }
}
