using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using System;
using System.Text;

/******************************
 * ElvoTor.Managers.Logs.LogBusinessMessages.Base
 * Class: LogBusinessBaseMessage
 * 
 * Description: Base of the business log entries: who did what (action) to which entity, in
 * which system, from which method. The entity is identified electronically (EntityID),
 * mechanically (EntityMechanicalID) or by a custom identity text (EntityCustomID).
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessMessages.Base
{
    /// <summary>
    /// LogBusinessBaseMessage
    /// </summary>
    public abstract class LogBusinessBaseMessage
    {
        #region PROPERTIES

        /// <summary>
        /// UserInformation
        /// </summary>
        public LogBusinessUserInformation UserInformation { get; set; }

        /// <summary>
        /// SystemNumber
        /// </summary>
        public string SystemNumber { get; set; }

        /// <summary>
        /// MethodName
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// EntityType
        /// </summary>
        public LogBusinessEntityType EntityType { get; set; }

        /// <summary>
        /// Action
        /// </summary>
        public LogBusinessAction Action { get; set; }

        /// <summary>
        /// EntityID
        /// </summary>
        public LogBusinessCLIQEntityIDInformation EntityID { get; set; }

        /// <summary>
        /// EntityMechanicalID
        /// </summary>
        public LogBusinessMechanicalEntityIDInformation EntityMechanicalID { get; set; }

        /// <summary>
        /// EntityCustomID
        /// </summary>
        public LogBusinessCustomEntityIDInformation EntityCustomID { get; set; }

        #endregion

        #region METHODS

        /// <summary>
        /// ToString: the entry as written to the business log, the identities that are set
        /// following the header line
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            StringBuilder resultStr = new StringBuilder();

            resultStr.Append(" Action:");

            resultStr.Append(Action + ", ");

            resultStr.Append(" EntityType:");

            resultStr.Append(EntityType + ", ");

            resultStr.Append(" SystemNumber:");

            resultStr.Append(SystemNumber + ", ");

            resultStr.Append(" MethodName:");

            resultStr.Append(MethodName + ", ");

            resultStr.Append(Environment.NewLine);

            if (UserInformation != null)
            {
                resultStr.Append(UserInformation);
            }

            if (EntityID != null)
            {
                resultStr.Append(EntityID);
            }

            if (EntityMechanicalID != null)
            {
                resultStr.Append(EntityMechanicalID);
            }

            if (EntityCustomID != null)
            {
                resultStr.Append(EntityCustomID);
            }

            return resultStr.ToString();
        }

        #endregion
    }
}
