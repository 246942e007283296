/*
 * Serves both to edit an existing cylinder and to create a new one. For an existing cylinder the
 * card edits the object returned by CloneEntity. On save, nine fields are copied from it onto the
 * original, and UpdateCylinder is then called with the original. For a new cylinder, a blank
 * cylinder of the current system with type E_ is edited and handed to CreateCylinder together with
 * the chosen group.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Card of a cylinder: the one given in ShowCardParameter (a cylinder or its list item) is
    /// edited on a copy and updated through the cylinder actions on save; without it, a new
    /// cylinder of the type and group chosen is created.
    /// </summary>
    public class ViewModelCylinderCard : ViewModelBase
    {
        #region Fields
        private Cylinder _original;
        /// <summary>
        /// Starts null and is not preset from the cylinder's group. Only the create path reads it.
        /// </summary>
        private CylinderGroup _selectedCylinderGroup;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                object element = ParameterManager.GetParameter<ShowCardParameter>().Element;
                // A list item is unwrapped to its underlying cylinder. Any other element, or no
                // ShowCardParameter at all, leaves _original null, and the card then works in
                // create mode.
                _original = element as Cylinder ?? (element as CylinderListItemCylinderAdapter)?.UnderlyingCylinder;
            }

            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;

            Cylinder = _original != null ? _original.CloneEntity() : new Cylinder() { IDSystem = idSystem, Type = CylinderType.E_ };
            // Every CylinderType except None is offered, in the order Enum.GetValues returns them,
            // which is by underlying value.
            CylinderTypes = Enum.GetValues(typeof(CylinderType)).Cast<CylinderType>().Where(t => t != CylinderType.None).ToList();
            CylinderGroups = ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(idSystem);

            // Save needs a non-blank name on the edited cylinder. The group is not required, so a
            // new cylinder can be created with a null SelectedCylinderGroup.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(Cylinder.Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// The copy of the cylinder, or the new cylinder, that the card edits.
        /// </summary>
        public Cylinder Cylinder { get; private set; }

        /// <summary>
        /// Create mode depends only on whether an original was found when the card opened.
        /// </summary>
        public bool IsNew => _original == null;

        public System.Collections.Generic.List<CylinderType> CylinderTypes { get; private set; }

        public ObservableCollection<CylinderGroup> CylinderGroups { get; private set; }

        public CylinderGroup SelectedCylinderGroup
        {
            get { return _selectedCylinderGroup; }
            set { _selectedCylinderGroup = value; Changed(nameof(SelectedCylinderGroup)); }
        }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            ICylinderActions cylinderActions = ServiceLocator.Current.GetService<ICylinderActions>();

            if (IsNew)
            {
                cylinderActions.CreateCylinder(Cylinder, SelectedCylinderGroup);
            }
            else
            {
                // Only these fields reach the original. Other changes to the edited cylinder, such
                // as its Type, are not written back, and the selected group is not used on this
                // path.
                _original.Name = Cylinder.Name;
                _original.SecondName = Cylinder.SecondName;
                _original.Marking = Cylinder.Marking;
                _original.AltMarking = Cylinder.AltMarking;
                _original.ArticleNumber = Cylinder.ArticleNumber;
                _original.Color = Cylinder.Color;
                _original.LengthA = Cylinder.LengthA;
                _original.LengthB = Cylinder.LengthB;
                _original.Notes = Cylinder.Notes;

                cylinderActions.UpdateCylinder(_original, false, false);
            }

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
