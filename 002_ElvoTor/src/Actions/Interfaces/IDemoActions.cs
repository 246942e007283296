namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.CLIQApi.Parts.DataModel.Commands;

    /// <summary>
    /// Definition of the Demo actions.
    /// </summary>
    public interface IDemoActions
    {
        CLIQAPIElementIdentity GetMasterCKeyElementIdentity();

        /// <summary>
        /// Builds the same identity as GetMasterCKeyElementIdentity and adds fixed session fields:
        /// not authenticated, mode 4, functional programming and a zero time zone offset.
        /// </summary>
        CLIQAPIElementIdentityExtended GetMasterCKeyElementIdentityExtended();
    }
}
