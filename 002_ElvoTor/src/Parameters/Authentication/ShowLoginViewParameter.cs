/*
 * ParameterBase that carries a user name, system number, project, C-Key marking and identity
 * object for the login view. Every value is set once by the constructor and is read-only
 * afterwards.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    /// <summary>
    /// Opens the C-Key login view for the given user, system and C-Key.
    /// </summary>
    public class ShowLoginViewParameter : ParameterBase
    {
        public ShowLoginViewParameter(string userName, string systemNumber, string project, string cKeyMarking, CLIQAPIElementIdentity cliqIdentity)
        {
            // Strings are stored as passed, with no null or empty check, and the identity object
            // is kept by reference.
            UserName = userName;
            SystemNumber = systemNumber;
            Project = project;
            CKeyMarking = cKeyMarking;
            CLIQIdentity = cliqIdentity;
        }

        public string UserName { get; private set; }
        public string SystemNumber { get; private set; }
        public string Project { get; private set; }
        public string CKeyMarking { get; private set; }
        public CLIQAPIElementIdentity CLIQIdentity { get; private set; }
    }
}
