/*
 * Backs a dialog that chooses which broken/lost options apply to an electronic key: a validity
 * flag and a schedule flag. On deferred construction it looks for a
 * SetupBrokenLostOptionsParameter and, if one exists, enables the schedule option only for dynamic
 * and quartz keys. Executing the select command stores both flags in ParameterManager as a
 * BrokenLostOptionsParameter and then closes the view, so the choice is passed on through the
 * parameter store rather than returned.
 */
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelSelectBrokenLostOptions : ViewModelBase
    {
        #region Variables

        private bool _BrokenLostOptionValidity;
        private bool _BrokenLostOptionSchedule;
        private bool _BrokenLostOptionScheduleEnabled;

        #endregion

        #region Constructors

        public ViewModelSelectBrokenLostOptions()
        {
        }

        #endregion

        #region Overrides

        public override void DeferredConstructor()
        {
            AssignEvents();
            SetViewImages();
            AssignCommands();
            LoadInitParameters();
        }

        public override void Dispose()
        {
            UnassignEvents();
        }

        #endregion

        #region Commands

        public ICommand SelectOptionsCommand { get; private set; }

        /// <summary>
        /// These option properties are plain backing-field wrappers with no change notification;
        /// the view's values arrive through the setters and are read back when the select command
        /// runs.
        /// </summary>
        public bool BrokenLostOptionValidity
        {
            get
            {
                return _BrokenLostOptionValidity;
            }
            set
            {
                _BrokenLostOptionValidity = value;
            }
        }

        public bool BrokenLostOptionSchedule
        {
            get
            {
                return _BrokenLostOptionSchedule;
            }
            set
            {
                _BrokenLostOptionSchedule = value;
            }
        }

        public bool BrokenLostOptionScheduleEnabled
        {
            get
            {
                return _BrokenLostOptionScheduleEnabled;
            }
            set
            {
                _BrokenLostOptionScheduleEnabled = value;
            }
        }

        #endregion

        #region Set images

        private void SetViewImages()
        {
            CloseVisible = true;
        }

        #endregion

        #region Load init parameters

        private void LoadInitParameters()
        {
            // Without a setup parameter the schedule option keeps its default of false and stays
            // disabled.
            if (ParameterManager.ExistsParameter<SetupBrokenLostOptionsParameter>())
            {
                var parameter = ParameterManager.GetParameter<SetupBrokenLostOptionsParameter>();

                // Only DynamicKey and QuartzKey enable scheduling; for example, any other
                // DeviceType leaves BrokenLostOptionScheduleEnabled false.
                switch (parameter.ElectronicKey.DeviceType)
                {
                    case Types.Keys.KeyDeviceType.DynamicKey:
                    case Types.Keys.KeyDeviceType.QuartzKey:
                        BrokenLostOptionScheduleEnabled = true;
                        break;

                    default:
                        BrokenLostOptionScheduleEnabled = false;
                        break;
                }

                // Needed because the property setter does not notify the view by itself.
                Changed("BrokenLostOptionScheduleEnabled");
            }
        }

        #endregion

        #region Init commands

        private void AssignCommands()
        {
            // Must exist before the select command runs, because SelectOptionsCommandExec passes
            // it to CloseViewCommand.
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, false);

            // No can-execute predicate is given, so the command does not depend on which options
            // are chosen.
            SelectOptionsCommand = new RelayCommand(SelectOptionsCommandExec, null);
        }

        #endregion

        #region SelectBrokenLostOptions command

        /// <summary>
        /// The first constructor argument is always true here, followed by the validity and
        /// schedule flags as they stand when the command runs.
        /// </summary>
        private void SelectOptionsCommandExec(object parameterCommand)
        {
            //Save the parameter with the options selected
            ParameterManager.AddParameter(new BrokenLostOptionsParameter(true, BrokenLostOptionValidity, BrokenLostOptionSchedule));

            //Close window
            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        #endregion

        #region Events

        private void AssignEvents()
        {
        }

        private void UnassignEvents()
        {
        }

        #endregion
    }
}
