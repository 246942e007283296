/*
 * Holds one device description as log business data, and ToString renders it as a two-line block
 * with a fixed header.
 */
using System;
using System.Linq;
using System.Text;

/******************************
 * ElvoTor.Managers.Logs.LogBusinessDataModel
 * Class: LogBusinessDeviceInformation
 * 
 * Description: LogBusinessDeviceInformation.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    /// <summary>
    /// LogBusinessDeviceInformation
    /// </summary>
    public class LogBusinessDeviceInformation
    {
        #region CONSTANTS

        private const string DEVICE_HOST = "<DeviceInfo>";

        #endregion

        #region ATTIBUTES

        /// <summary>
        /// Left null by the parameterless constructor, unlike the sibling entity types that start
        /// from empty strings.
        /// </summary>
        private string _device;

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// LogBusinessDeviceInformation
        /// </summary>
        public LogBusinessDeviceInformation()
        {
        }

        /// <summary>
        /// LogBusinessDeviceInformation
        /// </summary>
        /// <param name="device"></param>
        public LogBusinessDeviceInformation(string device)
        {
            // Stored as given, with no check; null is accepted.
            Device = device;
        }

        #endregion

        #region PROPERTIES        

        /// <summary>
        /// Device
        /// </summary>
        public string Device
        {
            get
            {
                return _device;
            }

            set
            {
                _device = value;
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
            StringBuilder resultStr = new StringBuilder();

            // The header text is written inline here and does not come from the class constant.
            resultStr.Append("<Device:>");

            resultStr.Append(Environment.NewLine);

            // A null Device appends nothing, so the result is then the header followed by two
            // newlines.
            resultStr.Append(Device);

            resultStr.Append(Environment.NewLine);
            return resultStr.ToString();
        }

        #endregion
    }
}
