/*
 * Logs each columns request as a technical message and passes it on to IColumnsService, which is
 * resolved on first use and then cached in a field. ShowColumnsView hands the section and the
 * affected fields to the dialog through ParameterManager, so that parameter is queued before
 * ViewSelectColumns opens.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.Columns;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Columns;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ElvoTor.Actions
{
    public class ColumnsActions : ActionsBase, IColumnsActions
    {
        private IColumnsService _columnsService;
        /// <summary>
        /// Resolves the service on the first access only; later calls reuse the cached instance.
        /// </summary>
        private IColumnsService columnsService
        {
            get
            {
                if (_columnsService == null)
                {
                    _columnsService = ServiceLocator.Current.GetService<IColumnsService>();
                }
                return _columnsService;
            }
        }

        public ColumnsActions()
        {
        }

        #region IColumnsActions
        public ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int idUser)
        {
            LogManager.LogTechnical($"Accion GetColumnsByUser {section.ToString()} IdSistema {idSystem} IdUsuario {idUser}");
            return columnsService.GetColumnsByUser(section, idSystem, idUser);
        }
        public ColumnsDataModel GetAvailableColumnsByUser(ColumnsSection section, int idSystem, int idUser)
        {
            LogManager.LogTechnical($"Accion GetAvailableColumnsByUser {section.ToString()} IdSistema {idSystem} IdUsuario {idUser}");
            return columnsService.GetAvailableColumnsByUser(section, idSystem, idUser);
        }

        public void ShowColumnsView(ColumnsSection section, Dictionary<PropertyInfo,ObservableCollection<string>> fieldsAfected)
        {
            LogManager.LogTechnical($"Accion ShowColumnsView");
            // The section parameter is registered before the dialog opens, because ShowViewDialog
            // itself receives only an empty string.
            ParameterManager.AddParameter(new ColumnsSectionParameter(section,fieldsAfected));
            ViewManager.ShowViewDialog<ViewSelectColumns>("");
        }

        public void UpdateColumns(ColumnsDataModel columns, int idSystem, int idUser)
        {
            LogManager.LogTechnical($"Accion ShowColumnsView Actualizar los campos del IdSistema {idSystem} IdUsuario {idUser}");
            // Logging frames the update, so a start entry without the matching "finalizada" entry
            // marks a call that did not return normally.
            columnsService.UpdateColumns(columns, idSystem, idUser);
            LogManager.LogTechnical($"Accion UpdateColumns finalizada");
        }
        #endregion
    }
}
