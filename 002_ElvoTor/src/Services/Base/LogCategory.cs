namespace ElvoTor.Services.Base
{
    /// <summary>
    /// Part of the program that a technical log entry comes from.
    /// </summary>
    public enum LogCategory
    {
        AccessesService
    }
}
