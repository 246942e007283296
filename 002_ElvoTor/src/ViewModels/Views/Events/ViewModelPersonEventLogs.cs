/*
 * Shows the key hand-out history of one person. DeferredConstructor reads the element carried by a
 * ShowEventLogsParameter and keeps it as an untyped object. The hand-out list is only built when
 * HandOutSelected is set to true. Building it filters the current system's hand-outs by that
 * person, looks up each key's name and marking by key type, and adds a hand-in time when one
 * exists. Loading the column layout also marks the list as loaded, so later selections reuse the
 * same items.
 */
using ElvoTor.Context;
using ElvoTor.Messages;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoTor.Services.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.UIModel.Events;
using System.Collections.ObjectModel;
using ElvoTor.Actions.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Columns;
using ElvoTor.Parameters.Events;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ViewModels.Views.Events
{
    public class ViewModelPersonEventLogs : ViewModelBase
    {
        private IColumnsActions _ColumnsActions;
        /// <summary>
        /// Resolved through the service locator on first read and cached in the backing field for
        /// later reads.
        /// </summary>
        private IColumnsActions ColumnsActions
        {
            get
            {
                if (_ColumnsActions == null)
                {
                    _ColumnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }
                return _ColumnsActions;
            }
        }

        /// <summary>
        /// Holds whatever element the parameter carried; only a Person yields hand-outs, anything
        /// else gives an empty list.
        /// </summary>
        private object Parameter;

        public ViewModelPersonEventLogs()
        {
        }

        public override void DeferredConstructor()
        {
            // Loads the parameter first so Parameter is in place before any later step or property
            // read uses it.
            LoadParameter();

            InitializeCloseCommand();
            InitializeSections();
            InitializeColumnActions();
        }


        public override void Dispose()
        {
            // Column action teardown runs before the base class disposes.
            UnInitializeColumnActions();
            base.Dispose();
        }

        #region Parameter
        private void LoadParameter()
        {
            // Only the Element of the parameter is kept; the parameter object itself is not
            // stored.
            ShowEventLogsParameter parameter = ParameterManager.GetParameter<ShowEventLogsParameter>();
            Parameter = parameter.Element;
        }
        #endregion

        #region Properties
        private bool _HandOutSelected;
        /// <summary>
        /// Setting true loads the hand-outs before the change notification is raised; setting false
        /// keeps any items already loaded.
        /// </summary>
        public bool HandOutSelected
        {
            get { return _HandOutSelected; }
            set
            {
                _HandOutSelected = value;

                if (value)
                {
                    LoadHandOuts();
                }

                Changed(nameof(HandOutSelected));
            }
        }

        private ColumnsDataModel _ColumnsHandOut;
        public ColumnsDataModel ColumnsHandOut
        {
            get { return _ColumnsHandOut; }
            set { _ColumnsHandOut = value; Changed(nameof(ColumnsHandOut)); }
        }

        private ObservableCollection<ViewEventHandOutItem> _HandOutItems;
        public ObservableCollection<ViewEventHandOutItem> HandOutItems
        {
            get { return _HandOutItems; }
        }

        /// <summary>
        /// Null when Parameter is not a Person.
        /// </summary>
        public Person Employee => Parameter as Person;
        #endregion

        #region Functions
        private void InitializeSections()
        {
            this.CloseVisible = true;
        }

        private void LoadHandOuts()
        {
            // A null ColumnsHandOut means nothing has been loaded yet; once the layout is assigned
            // at the end, later calls do nothing.
            if (ColumnsHandOut == null)
            {
                _HandOutItems = new ObservableCollection<ViewEventHandOutItem>();

                List<HandOut> handOuts = new List<HandOut>();

                if (Parameter is Person person)
                {
                    // Fetches every hand-out of the current system, then keeps only those whose
                    // IDPerson matches the person's ID.
                    handOuts = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOuts(ProgramContext.Current.System.CurrentSystem.ID).ToList().FindAll(x => x.IDPerson == person.ID);
                }

                foreach (HandOut handOut in handOuts)
                {
                    ViewEventHandOutItem newItem = new ViewEventHandOutItem();

                    // A KeyType that is neither electronic nor mechanical leaves Name, Marking and
                    // Type at their defaults.
                    if (handOut.KeyType == Types.HandOutIn.HandOutKeyType.ElectronicKey)
                    {
                        ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, handOut.IDKey);
                        newItem.Name = electronicKey.Name;
                        newItem.Marking = electronicKey.Marking;
                        newItem.Type = ElvoTor.DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.ElectronicKey;
                    }
                    if (handOut.KeyType == Types.HandOutIn.HandOutKeyType.MechanicalKey)
                    {
                        MechanicalKey mechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(ProgramContext.Current.System.CurrentSystem.ID, handOut.IDKey);
                        newItem.Name = mechanicalKey.Name;
                        newItem.Marking = mechanicalKey.Marking;
                        newItem.Type = ElvoTor.DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.MechanicalKey;
                    }

                    newItem.HandOutDateTime = handOut.HandOutDateTime;

                    // An IDHandIn of 0 means the key has not been handed back, so HandInDateTime
                    // stays unset. For example, with IDHandIn 5 the time is the CreationDateTime
                    // of hand-in 5.
                    if (handOut.IDHandIn != 0)
                    {
                        newItem.HandInDateTime = ServiceLocator.Current.GetService<IHandInsService>().GetHandInByID(ProgramContext.Current.System.CurrentSystem.ID, handOut.IDHandIn).CreationDateTime;
                    }

                    _HandOutItems.Add(newItem);
                }

                // Load default column layout.
                ColumnsHandOut = ServiceLocator.Current.GetService<IColumnsService>().GetDefaultColumnsByCollection(ColumnsSection.EventLogsHandOutList);

                Changed(nameof(ColumnsHandOut));
                // HandOutItems has no setter and its backing field was replaced with a new
                // collection, so the binding is told explicitly.
                Changed(nameof(HandOutItems));
            }
        }

        #region Close & View Commands
        private void InitializeCloseCommand()
        {
            // The close command is bound to this view's own ViewID.
            this.CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }
        #endregion

        #region Columns
        private void InitializeColumnActions()
        {
        }

        private void UnInitializeColumnActions()
        {
        }

        /// <summary>
        /// Receives a ColumnsChangedMessage; with an empty body, applied column changes do not
        /// alter ColumnsHandOut.
        /// </summary>
        private void ColumnActions_ColumnsChangedApplied(ColumnsChangedMessage message)
        {
        }
        #endregion
        #endregion
    }
}
