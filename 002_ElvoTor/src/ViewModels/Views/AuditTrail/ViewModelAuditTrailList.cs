using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Base of the audit trail lists: their rows, printable and exportable to CSV.
    /// </summary>
    public abstract class ViewModelAuditTrailList<T> : ViewModelBase where T : ViewAuditTrailItem, new()
    {
        #region UI Binding Methods
        public ObservableCollection<T> Items { get; } = new ObservableCollection<T>();

        public ICommand PrintCommand { get; private set; }

        public ICommand ExportCommand { get; private set; }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Adds a row of the element the event names.
        /// </summary>
        protected void AddItem(string elementName, string elementMarking, string elementType, string keyHolderName, DateTime date, byte command, byte commandResult)
        {
            Items.Add(new T
            {
                ElementName = elementName,
                ElementMarking = elementMarking,
                ElementType = elementType,
                KeyHolderName = keyHolderName,
                Date = date,
                ClearCommand = command.ToString(),
                CommandResult = commandResult.ToString()
            });
        }

        /// <summary>
        /// Creates the print, CSV export and close commands once the rows are in.
        /// </summary>
        protected void CreateCommands(Action print, Action export)
        {
            PrintCommand = new RelayCommand(parameter => print(), null);
            ExportCommand = new RelayCommand(parameter => export(), parameter => Items.Count > 0);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion
    }
}
