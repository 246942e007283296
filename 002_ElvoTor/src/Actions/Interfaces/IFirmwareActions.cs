namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Firmware actions.
    /// </summary>
    public interface IFirmwareActions
    {
        /// <summary>
        /// Updates the key's firmware version if needed.
        /// </summary>
        /// <param name="electronicKey"></param>
        void UpdateFirmwareVersionIfNeeded(ElectronicKey electronicKey);
    }
}
