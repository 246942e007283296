namespace ElvoTor.Types.UserRights
{
    /// <summary>
    /// How a user right is set.
    /// </summary>
    public enum UserRightItemMode
    {
        Boolean
    }
}
