/*
 * Holds three identifying strings for a mechanical entity as log business data. The parameterless
 * constructor fills them with empty strings. ToString renders them after a fixed header on one
 * labelled line.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel.Base;
using System;
using System.Linq;
using System.Text;


/******************************
 * ElvoTor.Managers.Logs.LogBusinessDataModel
 * Class: LogBusinessMechanicalEntityIDInformation
 * 
 * Description: LogBusinessMechanicalEntityIDInformation.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    /// <summary>
    /// LogBusinessMechanicalEntityIDInformation
    /// </summary>
    public class LogBusinessMechanicalEntityIDInformation: LogBusinessEntityBaseInformation
    {
        #region ATTIBUTES

        /// <summary>
        /// The three backing fields are set only through their properties, which pass values
        /// through with no validation.
        /// </summary>
        private string _systemNumber;

        private string _name;

        private string _marking;

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// LogBusinessMechanicalEntityIDInformation
        /// </summary>
        public LogBusinessMechanicalEntityIDInformation()
        {
            // Empty strings, not nulls, so ToString always prints the three labels with empty
            // values.
            SystemNumber = "";

            Name = "";

            Marking = "";
        }

        /// <summary>
        /// LogBusinessMechanicalEntityIDInformation
        /// </summary>
        /// <param name="systemNumber"></param>
        /// <param name="name"></param>
        /// <param name="marking"></param>
        public LogBusinessMechanicalEntityIDInformation(string systemNumber, string name, string marking)
        {
            // Arguments are stored in the order system number, name, marking; swapping two strings
            // at a call site compiles but mislabels the log line.
            SystemNumber = systemNumber;

            Name = name;

            Marking = marking;
        }

        #endregion

        #region PROPERTIES        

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
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Marking
        /// </summary>
        public string Marking
        {
            get
            {
                return _marking;
            }

            set
            {
                _marking = value;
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
            // Builds the header, a newline, then one line of label/value pairs and a final
            // newline.
            StringBuilder resultStr = new StringBuilder();

            resultStr.Append("<MechanicalEntityIDInformation>");

            resultStr.Append(Environment.NewLine);

            resultStr.Append(" SystemNumber:");

            // Every value, the last one included, is followed by ", ", and the next label begins
            // with its own space. For "12", "Door", "A1" the line reads " SystemNumber:12,
            // Name:Door,  Marking:A1, ".
            resultStr.Append(SystemNumber + ", ");

            resultStr.Append(" Name:");

            resultStr.Append(Name + ", ");

            resultStr.Append(" Marking:");

            // A null value concatenates as an empty string, so the separator is still written.
            resultStr.Append(Marking + ", ");

            resultStr.Append(Environment.NewLine);

            return resultStr.ToString();
        }

        #endregion
    }
}
