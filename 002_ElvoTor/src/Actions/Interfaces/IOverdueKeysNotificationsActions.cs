namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;
    using ElvoTor.Types.HandOutIn;

    /// <summary>
    /// Definition of the Overdue keys notifications actions.
    /// </summary>
    public interface IOverdueKeysNotificationsActions
    {
        void CheckForOverdueKeys(int idSystem);

        /// <summary>
        /// Shows the overdue key notifications of the current system.
        /// </summary>
        void ShowOverdueKeysNotificationsList();

        /// <summary>
        /// Drops the notice for a returned key. The lookup uses the key's type and ID, not the
        /// hand-out. Returns true only when a notice existed and was deleted.
        /// </summary>
        bool CheckForKeyHandedIn(int idSystem, HandOutKeyType keyType, int idKey);

        /// <summary>
        /// Removes the notice of a mechanical key that is being deleted. Returns true only if a
        /// notice was found and deleted.
        /// </summary>
        bool CheckForDeletedMechanicalKey(MechanicalKey mechanicalKey);
    }
}
