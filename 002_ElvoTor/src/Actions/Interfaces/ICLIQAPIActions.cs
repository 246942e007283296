/*
 * Declares operations on the element inserted in a PD port, each taking the port first: reading
 * its identity, comparing it with a company, mks, F-code, group and uid, and checking for C-Keys
 * or a given electronic key.
 */
namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.CLIQApi.Parts.DataModel.Commands;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.DataModel;
    using ElvoTor.Types.CLIQ;
    using ElvoTor.Utils.Security;

    /// <summary>
    /// Definition of the C l i q a p i actions.
    /// </summary>
    public interface ICLIQAPIActions
    {
        CLIQAPIElementIdentity GetElementIdentity(CLIQAPIPDPort pdPort);

        SameElementInsertedResult IsSameElementInserted(CLIQAPIPDPort pdPort, CLIQAPIAACompany aaCompany, string mks, CLIQAPIFCode fCode, int group, int uid);

        bool IsCKeyInserted(CLIQAPIPDPort pdPort);

        bool IsMasterCKeyInserted(CLIQAPIPDPort pdPort);

        /// <summary>
        /// The new PIN arrives as a ProtectedString, not a plain string.
        /// </summary>
        bool SetPIN(CLIQAPIPDPort pdPort, ProtectedString newPIN);

        bool CheckIfElectronicKeyInserted(CLIQAPIPDPort pdPort, ElectronicKey electronicKey, bool silentMode);
    }
}
