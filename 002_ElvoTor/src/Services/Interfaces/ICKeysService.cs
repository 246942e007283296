namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// ICKeysService
    /// </summary>
    public interface ICKeysService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        /// <summary>
        /// This lookup goes to the database by group and UID, while GetCKeyByCLIQOIdentity takes
        /// the same identity without a database lookup in its name.
        /// </summary>
        CKey GetCKeyInDatabaseByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID);

        /// <summary>
        /// GetCKeysBySystem
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <returns>The <see cref="ObservableCollection{CKey}"/></returns>
        ObservableCollection<CKey> GetCKeysBySystem(int idSystem);

        /// <summary>
        /// Gets all the operational CKeys. 
        /// It filters operational keys(non KRL keys) and the current system master key has to be excluded.
        /// </summary>
        ObservableCollection<CKey> GetCKeysForHandOut(int idSystem);

        /// <summary>
        /// One overload returns keys for hand-in across the whole system; the other limits them to
        /// a single person.
        /// </summary>
        ObservableCollection<CKey> GetCKeysForHandIn(int idSystem);

        ObservableCollection<CKey> GetCKeysForHandIn(int idSystem, int idPerson);

        ObservableCollection<CKey> GetCKeysInPossessionBySystem(int idSystem, int idPerson);
        void CreateCKey(CKey cKey);

        void UpdateCKey(CKey cKey);

        CKey GetCKeyByID(int idSystem, int idCKey);

        /// <summary>
        /// Keys can be found by internal id or by an external string id.
        /// </summary>
        CKey GetCKeyByExternalID(int idSystem, string externalIDCKey);

        /// <summary>
        /// LockCKey
        /// </summary>
        /// <param name="cKey">The cKey<see cref="CKey"/></param>
        void LockCKey(CKey cKey);

        /// <summary>
        /// UnlockCKey
        /// </summary>
        /// <param name="cKey">The cKey<see cref="CKey"/></param>
        void UnlockCKey(CKey cKey);

        /// <summary>
        /// DisableCKey
        /// </summary>
        /// <param name="cKey">The cKey<see cref="CKey"/></param>
        void DisableCKey(CKey cKey);

        /// <summary>
        /// Resets this instance
        /// </summary>
        void Reset(int idSystem);

        /// <summary>
        /// LoadAllCKeys
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        void LoadAllCKeys(int idSystem);

        /// <summary>
        /// GetCKeyByCLIQOIdentity
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <param name="group">The group<see cref="int"/></param>
        /// <param name="uid">The uid<see cref="int"/></param>
        /// <returns>The <see cref="CKey"/></returns>
        CKey GetCKeyByCLIQOIdentity(int idSystem, int group, int uid);

        /// <summary>
        /// GetCurrentMasterCKey
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <returns>The <see cref="CKey"/></returns>
        CKey GetCurrentMasterCKey(int idSystem);
    }
}
