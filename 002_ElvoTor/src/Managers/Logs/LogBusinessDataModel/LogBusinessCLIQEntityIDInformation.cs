using ElvoTor.Managers.Logs.LogBusinessDataModel.Base;
using ElvoTor.Managers.Logs.Types;
using System;
using System.Text;

/******************************
 * ElvoTor.Managers.Logs.LogBusinessDataModel
 * Class: LogBusinessCLIQEntityIDInformation
 * 
 * Description: Electronic identity (AA code, system, F-code, group and UID) of an entity in the
 * business log. A cylinder has two sides, A and B, each with its own group and UID.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    /// <summary>
    /// LogBusinessCLIQEntityIDInformation
    /// </summary>
    public class LogBusinessCLIQEntityIDInformation : LogBusinessEntityBaseInformation
    {
        #region CONSTANTS

        private const string SECURITY_LEVEL = "Security Level: ";

        #endregion

        #region ATTIBUTES

        private string _aaCode;

        private string _systemNumber;

        private LogBusinessEntityFCode _fCode;

        private int _groupA;

        private int _uidA;

        private int? _groupB;

        private int? _uidB;

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// LogBusinessCLIQEntityIDInformation
        /// </summary>
        /// <param name="aaCode"></param>
        /// <param name="systemNumber"></param>
        /// <param name="fCode"></param>
        /// <param name="group"></param>
        /// <param name="uid"></param>
        public LogBusinessCLIQEntityIDInformation(string aaCode, string systemNumber, LogBusinessEntityFCode fCode, int group, int uid)
        {
            AACode = aaCode;

            SystemNumber = systemNumber;

            FCode = fCode;

            GroupA = group;

            UIDA = uid;
        }

        /// <summary>
        /// LogBusinessCLIQEntityIDInformation
        /// </summary>
        /// <param name="aaCode"></param>
        /// <param name="systemNumber"></param>
        /// <param name="fCode"></param>
        /// <param name="groupA"></param>
        /// <param name="groupB"></param>
        /// <param name="uidA"></param>
        /// <param name="uidB"></param>
        public LogBusinessCLIQEntityIDInformation(string aaCode, string systemNumber, LogBusinessEntityFCode fCode, int groupA, int groupB, int uidA, int uidB)
            : this(aaCode, systemNumber, fCode, groupA, uidA)
        {
            GroupB = groupB;

            UIDB = uidB;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// AACode
        /// </summary>
        public string AACode
        {
            get
            {
                return _aaCode;
            }

            set
            {
                _aaCode = value;
            }
        }

        /// <summary>
        /// SystemNumber
        /// </summary>
        public string SystemNumber
        {
            get
            {
                return _systemNumber;
            }

            set
            {
                _systemNumber = value;
            }
        }

        /// <summary>
        /// FCode
        /// </summary>
        public LogBusinessEntityFCode FCode
        {
            get
            {
                return _fCode;
            }

            set
            {
                _fCode = value;
            }
        }

        /// <summary>
        /// GroupA
        /// </summary>
        public int GroupA
        {
            get
            {
                return _groupA;
            }

            set
            {
                _groupA = value;
            }
        }

        /// <summary>
        /// UIDA
        /// </summary>
        public int UIDA
        {
            get
            {
                return _uidA;
            }

            set
            {
                _uidA = value;
            }
        }

        /// <summary>
        /// GroupB: null for an entity with one side only
        /// </summary>
        public int? GroupB
        {
            get
            {
                return _groupB;
            }

            set
            {
                _groupB = value;
            }
        }

        /// <summary>
        /// UIDB: null for an entity with one side only
        /// </summary>
        public int? UIDB
        {
            get
            {
                return _uidB;
            }

            set
            {
                _uidB = value;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// ToString: one line "Security Level: AA.System.FCode.Group.UID" per side
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            StringBuilder resultStr = new StringBuilder();

            resultStr.Append(SECURITY_LEVEL);

            resultStr.Append(String.Join(".", AACode, SystemNumber, FCode, GroupA, UIDA));

            resultStr.Append(Environment.NewLine);

            if (GroupB.HasValue && UIDB.HasValue)
            {
                resultStr.Append(SECURITY_LEVEL);

                resultStr.Append(String.Join(".", AACode, SystemNumber, FCode, GroupB.Value, UIDB.Value));

                resultStr.Append(Environment.NewLine);
            }

            return resultStr.ToString();
        }

        #endregion
    }
}
