/*
 * Provides a list view model over templates of one kind. The derived class supplies how to read
 * the list and how to create, edit and delete an item, while this base wires those steps to
 * commands and reloads the list after each one. Nothing is loaded or bound until
 * DeferredConstructor runs.
 */
namespace ElvoTor.ViewModels.Bases
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.Utils.Commands;

    /// <summary>
    /// Base of the template lists: the templates with the one chosen, and the commands that create
    /// one or edit or delete the chosen one, each followed by reading the list again.
    /// </summary>
    public abstract class ViewModelTemplateList<T> : ViewModelBase where T : class
    {
        #region Private Fields
        private T selectedItem;
        #endregion

        #region Public Properties
        public ObservableCollection<T> Items { get; private set; }

        public T SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; Changed(nameof(SelectedItem)); }
        }

        public ICommand NewCommand { get; private set; }

        public ICommand EditCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            // The commands are null until this method runs, and Edit and Delete stay disabled
            // while no item is selected.
            LoadItems();

            NewCommand = new RelayCommand(parameter => { OnNew(); LoadItems(); });
            EditCommand = new RelayCommand(parameter => { OnEdit(SelectedItem); LoadItems(); }, parameter => SelectedItem != null);
            DeleteCommand = new RelayCommand(parameter => { OnDelete(SelectedItem); LoadItems(); }, parameter => SelectedItem != null);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region Protected Methods
        protected abstract ObservableCollection<T> GetItems();

        protected abstract void OnNew();

        protected abstract void OnEdit(T item);

        protected abstract void OnDelete(T item);
        #endregion

        #region Private Methods
        private void LoadItems()
        {
            // Items is replaced by a new collection rather than changed in place, so the property
            // change must be raised for bindings to see the new list; the reload leaves
            // SelectedItem as it was.
            Items = GetItems();
            Changed(nameof(Items));
        }
        #endregion
    }
}
