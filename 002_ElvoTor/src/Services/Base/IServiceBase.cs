namespace ElvoTor.Services.Base
{
    /// <summary>
    /// Common definition of the program's services.
    /// </summary>
    public interface IServiceBase
    {
    }
}
