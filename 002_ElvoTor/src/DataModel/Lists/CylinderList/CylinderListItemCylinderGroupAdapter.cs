using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Represents a cylinder group in the cylinder list; its node opens onto its cylinders.
    /// </summary>
    public class CylinderListItemCylinderGroupAdapter : CylinderListItemAdapter
    {
        private readonly CylinderGroup _cylinderGroup;
        private ICommand _clickNodeCommand;

        public CylinderListItemCylinderGroupAdapter(CylinderGroup cylinderGroup)
        {
            _cylinderGroup = cylinderGroup;
            IDSystem = cylinderGroup.IDSystem;
            ID = new CylinderListItemID(CylinderListItemType.CylinderGroup, cylinderGroup.ID);
            if (cylinderGroup.CylinderQty > 0)
                NodeState = ListNodeState.Closed;
        }

        /// <summary>
        /// Returns the underlying CylinderGroup
        /// </summary>
        public CylinderGroup UnderlyingCylinderGroup { get { return _cylinderGroup; } }

        /// <summary>
        /// Returns or sets the name of the cylinder group
        /// </summary>
        public override string Name
        {
            get { return _cylinderGroup.Name; }
            set
            {
                if (_cylinderGroup.Name == value)
                    return;
                _cylinderGroup.Name = value;
                Changed(nameof(Name));
            }
        }

        /// <summary>
        /// Returns G, the type of a cylinder group row
        /// </summary>
        public override CylinderListItemTypeType Type { get { return CylinderListItemTypeType.G; } }
        /// <summary>
        /// Returns the position of the cylinder group
        /// </summary>
        public override int Position { get { return _cylinderGroup.Position; } }
        /// <summary>
        /// Returns the index of the group's row in the access tables
        /// </summary>
        public override int AccessesIndex { get { return _cylinderGroup.AccessesIndex; } }

        /// <summary>
        /// Opens the node when closed and closes it when opened, through the cylinder list service.
        /// </summary>
        public ICommand ClickNodeCommand
        {
            get
            {
                if (_clickNodeCommand == null)
                    _clickNodeCommand = new RelayCommand(p =>
                    {
                        ICylinderListService cylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();
                        if (NodeState == ListNodeState.Opened)
                            cylinderListService.CloseNode(this);
                        else
                            cylinderListService.OpenNode(this);
                    });
                return _clickNodeCommand;
            }
        }

        /// <inheritdoc />
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(Name):
                    return new CylinderGroupValidator().ValidateName(Name);
            }
            return new CustomValidationResult();
        }
    }
}
