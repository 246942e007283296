using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.DataModel.Lists.KeyList
{
    /// <summary>
    /// Represents a key group in the key list; its node opens onto its electronic keys.
    /// </summary>
    public class KeyListItemKeyGroupAdapter : KeyListItemAdapter
    {
        private readonly KeyGroup _keyGroup;
        private ICommand _clickNodeCommand;

        public KeyListItemKeyGroupAdapter(KeyGroup keyGroup)
        {
            _keyGroup = keyGroup;
            IDSystem = keyGroup.IDSystem;
            ID = new KeyListItemID(KeyListItemType.KeyGroup, keyGroup.ID);
            if (keyGroup.ElectronicKeyQty > 0)
                NodeState = ListNodeState.Closed;
        }

        /// <summary>
        /// Returns the underlying KeyGroup
        /// </summary>
        public KeyGroup UnderlyingKeyGroup { get { return _keyGroup; } }

        /// <summary>
        /// Returns or sets the name of the key group
        /// </summary>
        public override string Name
        {
            get { return _keyGroup.Name; }
            set
            {
                if (_keyGroup.Name == value)
                    return;
                _keyGroup.Name = value;
                Changed(nameof(Name));
            }
        }
        /// <summary>
        /// Returns or sets the status of the key group
        /// </summary>
        public override KeyStatus Status
        {
            get { return _keyGroup.Status; }
            set
            {
                if (_keyGroup.Status == value)
                    return;
                _keyGroup.Status = value;
                Changed(nameof(Status));
            }
        }
        /// <summary>
        /// Opens the node when closed and closes it when opened, through the key list service.
        /// </summary>
        public ICommand ClickNodeCommand
        {
            get
            {
                if (_clickNodeCommand == null)
                    _clickNodeCommand = new RelayCommand(p =>
                    {
                        IKeyListService keyListService = ServiceLocator.Current.GetService<IKeyListService>();
                        if (NodeState == ListNodeState.Opened)
                            keyListService.CloseNode(this);
                        else
                            keyListService.OpenNode(this);
                    });
                return _clickNodeCommand;
            }
        }
    }
}
