/*
 * Column actions for list sections, per system and user; AppController registers ColumnsActions
 * for this interface next to the columns service that it initializes.
 */
namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Reflection;
    using ElvoTor.UIModel.Columns;

    /// <summary>
    /// Definition of the Columns actions.
    /// </summary>
    public interface IColumnsActions
    {
        ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int idUser);

        void ShowColumnsView(ColumnsSection section, Dictionary<PropertyInfo,ObservableCollection<string>> fieldsAfected);
    }
}
