namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Cylinder firmware upgrade sessions actions.
    /// </summary>
    public interface ICylinderFirmwareUpgradeSessionsActions
    {
    }
}
