/*
 * Lets the user choose the columns of one list section. The current columns and the remaining
 * available ones are loaded into two observable collections for the current system and the
 * authenticated user. The add and remove commands move one entry from one collection to the other.
 * Nothing is stored until save, which wraps the selected columns, in their current order, in a
 * ColumnsDataModel, runs ChangeColumnsCommand and closes the view.
 */
using ElvoTor.Commands;
using ElvoTor.Commands.CommandsParameters;
using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Columns;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Columns
{
    /// <summary>
    /// Choice of the columns a list shows, for the section of the ColumnsSectionParameter: the
    /// user's columns and the ones still available; on save the columns go through the
    /// ChangeColumnsCommand, which stores them and tells the lists.
    /// </summary>
    public class ViewModelSelectColumns : ViewModelBase
    {
        #region Fields
        private ColumnsSection _section;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            IColumnsService columnsService = ServiceLocator.Current.GetService<IColumnsService>();
            // The IDs come from the program context, so a system must be open and a user
            // authenticated before this view is built.
            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
            int idUser = ProgramContext.Current.Authentication.AuthenticatedUser.ID;

            _section = ParameterManager.GetParameter<ColumnsSectionParameter>().Section;
            // Both collections are filled once here. Later moves change only these in-memory
            // lists.
            SelectedColumns = new ObservableCollection<ColumnsInformation>(columnsService.GetColumnsByUser(_section, idSystem, idUser).Fields);
            AvailableColumns = new ObservableCollection<ColumnsInformation>(columnsService.GetAvailableColumnsByUser(_section, idSystem, idUser).Fields);

            // The command parameter is the column to move. A parameter that is not a
            // ColumnsInformation disables the command.
            AddCommand = new RelayCommand(parameter => Move(parameter as ColumnsInformation, AvailableColumns, SelectedColumns), parameter => parameter is ColumnsInformation);
            // Removing is blocked while only one column is selected, so a removal never leaves the
            // selection empty.
            RemoveCommand = new RelayCommand(parameter => Move(parameter as ColumnsInformation, SelectedColumns, AvailableColumns), parameter => parameter is ColumnsInformation && SelectedColumns.Count > 1);
            SaveCommand = new RelayCommand(OnSaveCommand, null);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ObservableCollection<ColumnsInformation> SelectedColumns { get; private set; }

        public ObservableCollection<ColumnsInformation> AvailableColumns { get; private set; }

        public ICommand AddCommand { get; private set; }

        public ICommand RemoveCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// The column is removed from the source and appended to the end of the target collection.
        /// </summary>
        private void Move(ColumnsInformation column, ObservableCollection<ColumnsInformation> from, ObservableCollection<ColumnsInformation> to)
        {
            from.Remove(column);
            to.Add(column);
        }

        private void OnSaveCommand(object parameter)
        {
            // The collection is passed as it is, so the saved order is the order the user built by
            // adding and removing.
            new ChangeColumnsCommand().Execute(new ChangeColumnsCommandParams { Columns = new ColumnsDataModel(_section, SelectedColumns) });

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
