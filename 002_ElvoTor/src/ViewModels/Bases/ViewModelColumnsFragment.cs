namespace ElvoTor.ViewModels.Bases
{
    using System.Windows.Input;
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.Commands;
    using ElvoTor.Context;
    using ElvoTor.Messages.Columns;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Base of the fragment view models that show a list with the columns the user picked for its
    /// section.
    /// </summary>
    public class ViewModelColumnsFragment : ViewModelFragment
    {
        #region Private Fields
        private ColumnsDataModel columns;

        private IColumnsService columnsService;
        #endregion

        #region Constructor
        public ViewModelColumnsFragment(ColumnsSection columnsSection)
        {
            ColumnsSection = columnsSection;
            ColumnsChangedCommand = new ChangeColumnsCommand();
            ShowSelectColumnsViewCommand = new RelayCommand(p => ServiceLocator.Current.GetService<IColumnsActions>().ShowColumnsView(ColumnsSection, ListColumns.FieldsAfected));
            MessageManager.Subscribe<ColumnsChangedMessage>(OnColumnsChanged, true);
        }
        #endregion

        #region Public Properties
        public ColumnsSection ColumnsSection { get; private set; }

        /// <summary>
        /// The user's columns of the section in the current system, read on first use.
        /// </summary>
        public ColumnsDataModel ListColumns
        {
            get
            {
                if (columns == null)
                {
                    columns = ColumnsService.GetColumnsByUser(ColumnsSection, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
                }

                return columns;
            }
            set
            {
                columns = value;
                Changed("ListColumns");
            }
        }

        /// <summary>
        /// Saves the columns after the user reordered or resized one, given ChangeColumnsCommandParams.
        /// </summary>
        public ICommand ColumnsChangedCommand { get; private set; }

        /// <summary>
        /// Opens the view where the user picks the columns of the section.
        /// </summary>
        public ICommand ShowSelectColumnsViewCommand { get; private set; }
        #endregion

        #region Protected Properties
        protected IColumnsService ColumnsService
        {
            get
            {
                if (columnsService == null)
                {
                    columnsService = ServiceLocator.Current.GetService<IColumnsService>();
                }

                return columnsService;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Whether the values of a column may be copied and pasted.
        /// </summary>
        public virtual bool CanCopyPaste(Columns field)
        {
            return true;
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<ColumnsChangedMessage>(OnColumnsChanged);
            base.Dispose();
        }
        #endregion

        #region Private Methods
        private void OnColumnsChanged(ColumnsChangedMessage message)
        {
            if (message.ColumnsDataModel != null && message.ColumnsDataModel.Collection == ColumnsSection)
            {
                ListColumns = message.ColumnsDataModel;
            }
        }
        #endregion
    }
}
