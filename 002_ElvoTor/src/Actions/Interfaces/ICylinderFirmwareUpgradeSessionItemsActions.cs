namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Cylinder firmware upgrade session items actions.
    /// </summary>
    public interface ICylinderFirmwareUpgradeSessionItemsActions
    {
    }
}
