namespace ElvoTor.ViewModels.Fragments.Keys
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.Context;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.KeysInPossessionList;
    using ElvoTor.Parameters.Cards;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the list of the keys that the person or user of the card shown holds and may
    /// report as lost, or hand in.
    /// </summary>
    public class ViewModelFragmentKeysInPossessionList : ViewModelColumnsFragment
    {
        #region Private Fields
        private ObservableCollection<KeysInPossessionListItemAdapter> dataItems;

        private KeysInPossessionListItemAdapter selectedItem;
        #endregion

        #region Constructor
        public ViewModelFragmentKeysInPossessionList()
            : base(ColumnsSection.KeysInPossessionList)
        {
        }
        #endregion

        #region Public Properties
        public ObservableCollection<KeysInPossessionListItemAdapter> DataItems
        {
            get
            {
                return dataItems;
            }
            set
            {
                dataItems = value;
                Changed("DataItems");
            }
        }

        public KeysInPossessionListItemAdapter SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                Changed("SelectedItem");
            }
        }

        /// <summary>
        /// Hand in a key or a C-Key chosen in the hand-in lists; the list is reloaded after it.
        /// </summary>
        public ICommand HandInKeyCommand { get; private set; }

        public ICommand HandInCKeyCommand { get; private set; }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            HandInKeyCommand = new RelayCommand(p =>
            {
                ServiceLocator.Current.GetService<IHandInActions>().ShowSelectHandInKeyList();
                Refresh();
            });
            HandInCKeyCommand = new RelayCommand(p =>
            {
                ServiceLocator.Current.GetService<IHandInActions>().ShowSelectHandInCKeyList();
                Refresh();
            });
            Refresh();
        }

        /// <summary>
        /// Reloads the keys of the card's person (or user) in the current system.
        /// </summary>
        public override void Refresh()
        {
            int idPerson = 0;
            int idUser = 0;

            if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                var parameter = ParameterManager.GetParameter<ShowCardParameter>();
                idPerson = (parameter.Element as Person)?.ID ?? 0;
                idUser = (parameter.Element as User)?.ID ?? 0;
                ParameterManager.AddParameter(parameter);
            }

            DataItems = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(ProgramContext.Current.System.CurrentSystem.ID, idPerson, idUser);
        }
        #endregion
    }
}
