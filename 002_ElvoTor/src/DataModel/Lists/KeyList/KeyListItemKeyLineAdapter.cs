using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.DataModel.Lists.KeyList
{
    /// <summary>
    /// Represents a key line in the key list; its node opens onto its mechanical keys and key groups.
    /// </summary>
    public class KeyListItemKeyLineAdapter : KeyListItemAdapter
    {
        private readonly KeyLine _keyLine;
        private ICommand _clickNodeCommand;

        public KeyListItemKeyLineAdapter(KeyLine keyLine)
        {
            _keyLine = keyLine;
            IDSystem = keyLine.IDSystem;
            ID = new KeyListItemID(KeyListItemType.KeyLine, keyLine.ID);
            if (keyLine.MechanicalKeyQty + keyLine.KeyGroupQty > 0)
                NodeState = ListNodeState.Closed;
        }

        /// <summary>
        /// Returns the underlying KeyLine
        /// </summary>
        public KeyLine UnderlyingKeyLine { get { return _keyLine; } }

        /// <summary>
        /// Returns or sets the name of the key line
        /// </summary>
        public override string Name
        {
            get { return _keyLine.Name; }
            set
            {
                if (_keyLine.Name == value)
                    return;
                _keyLine.Name = value;
                Changed(nameof(Name));
            }
        }
        /// <summary>
        /// Returns or sets the marking of the key line
        /// </summary>
        public override string Marking
        {
            get { return _keyLine.Marking; }
            set
            {
                if (_keyLine.Marking == value)
                    return;
                _keyLine.Marking = value;
                Changed(nameof(Marking));
            }
        }
        /// <summary>
        /// Returns the alternative marking of the key line
        /// </summary>
        public override string AltMarking { get { return _keyLine.AltMarking; } }
        /// <summary>
        /// Returns or sets the status of the key line
        /// </summary>
        public override KeyStatus Status
        {
            get { return _keyLine.Status; }
            set
            {
                if (_keyLine.Status == value)
                    return;
                _keyLine.Status = value;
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
