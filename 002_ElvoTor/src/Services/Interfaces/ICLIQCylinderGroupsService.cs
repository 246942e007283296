namespace ElvoTor.Services.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// ICLIQCylinderGroupsService
    /// </summary>
    public interface ICLIQCylinderGroupsService
    {
        /// <summary>
        /// Gets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; }

        /// <summary>
        /// This service only reads; it has no create, update or delete members.
        /// </summary>
        ObservableCollection<CylinderGroup> GetCLIQCylinderGroupsBySystem(int idSystem);

        CylinderGroup GetCLIQCylinderGroupByID(int idSystem, int idCLIQCylinderGroup);
    }
}
