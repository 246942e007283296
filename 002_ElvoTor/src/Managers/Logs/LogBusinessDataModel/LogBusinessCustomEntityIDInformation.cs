/*
 * Holds one free-form entity identifier as log business data, and ToString renders it under a
 * fixed header line.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel.Base;
using System;
using System.Linq;
using System.Text;


/******************************
 * ElvoTor.Managers.Logs.LogBusinessDataModel
 * Class: LogBusinessCustomEntityIDInformation
 * 
 * Description: LogBusinessCustomEntityIDInformation.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    /// <summary>
    /// LogBusinessCustomEntityIDInformation
    /// </summary>
    public class LogBusinessCustomEntityIDInformation: LogBusinessEntityBaseInformation
    {
        #region ATTIBUTES

        /// <summary>
        /// Backing field for CustomEntityID; it stays null only if null is passed to the
        /// constructor or the setter.
        /// </summary>
        private string _customEntityID;

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// LogBusinessCustomEntityIDInformation
        /// </summary>
        public LogBusinessCustomEntityIDInformation()
        {
            // Starts from an empty string rather than null, so ToString renders an empty line
            // under the header.
            CustomEntityID = "";
        }

        /// <summary>
        /// LogBusinessCustomEntityIDInformation
        /// </summary>
        /// <param name="customEntityID"></param>
        public LogBusinessCustomEntityIDInformation(string customEntityID)
        {
            // Stored as given; null is accepted, and ToString then appends nothing for it.
            CustomEntityID = customEntityID;
        }

        #endregion

        #region PROPERTIES        

        /// <summary>
        /// CustomEntityID
        /// </summary>
        public string CustomEntityID
        {
            get
            {
                return _customEntityID;
            }

            set
            {
                _customEntityID = value;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            // Output is the header, a newline, the identifier and a closing newline. For ID "A7"
            // it is "<CustomEntityIDInformation>", newline, "A7", newline.
            StringBuilder resultStr = new StringBuilder();

            resultStr.Append("<CustomEntityIDInformation>");

            resultStr.Append(Environment.NewLine);

            resultStr.Append(CustomEntityID);

            resultStr.Append(Environment.NewLine);

            return resultStr.ToString();
        }

        #endregion
    }
}
