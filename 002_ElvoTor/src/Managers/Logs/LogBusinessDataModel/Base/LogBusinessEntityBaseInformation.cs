/******************************
 * ElvoTor.Managers.Logs.LogBusinessDataModel.Base
 * Class: LogBusinessEntityBaseInformation
 * 
 * Description: Base of the entity identities written in the business log.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessDataModel.Base
{
    /// <summary>
    /// LogBusinessEntityBaseInformation
    /// </summary>
    public abstract class LogBusinessEntityBaseInformation
    {
    }
}
