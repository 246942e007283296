using ElvoTor.Managers.Logs.Types;

/******************************
 * ElvoTor.Managers.Logs.LogBusinessDataModel
 * Class: LogBusinessBRISANIAEntityIDInformation
 * 
 * Description: Electronic identity of an electronic key in the business log, its group being the
 * key's BRISANIA group.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    /// <summary>
    /// LogBusinessBRISANIAEntityIDInformation
    /// </summary>
    public class LogBusinessBRISANIAEntityIDInformation : LogBusinessCLIQEntityIDInformation
    {
        #region INITIALIZATION

        /// <summary>
        /// LogBusinessBRISANIAEntityIDInformation
        /// </summary>
        /// <param name="aaCode"></param>
        /// <param name="systemNumber"></param>
        /// <param name="fCode"></param>
        /// <param name="group"></param>
        /// <param name="uid"></param>
        public LogBusinessBRISANIAEntityIDInformation(string aaCode, string systemNumber, LogBusinessEntityFCode fCode, int group, int uid)
            : base(aaCode, systemNumber, fCode, group, uid)
        {
        }

        #endregion
    }
}
