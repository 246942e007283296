namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using ElvoTor.UIModel.Columns;

    /// <summary>
    /// IColumnsService
    /// </summary>
    public interface IColumnsService
    {
        /// <summary>
        /// Creates Columns information.
        /// This information defines the columns that should be shown on
        /// each section and the information of each column. (field name, column header, column order)
        /// It has to be called only once.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Column layouts are stored per section, system and user.
        /// </summary>
        ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int idUser);

        ColumnsDataModel GetAvailableColumnsByUser(ColumnsSection section, int idSystem, int idUser);

        ColumnsInformation GetFieldInformation(ColumnsSection collection, Columns fieldID);

        ColumnsDataModel GetDefaultColumnsByCollection(ColumnsSection collection);

        void UpdateColumns(ColumnsDataModel columns, int idSystem, int idUser);

        /// <summary>
        /// The demo layout is given as raw bytes for a numeric section id.
        /// </summary>
        void SetDemoColumns(int idSystem, int idUser, int idSection, byte[] columnsData);

        void Reset();
    }
}
