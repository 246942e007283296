using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.DataModel.Lists.KeyList
{
    /// <summary>
    /// Represents a mechanical key in the key list; edits are written through to the key.
    /// </summary>
    public class KeyListItemMechanicalKeyAdapter : KeyListItemAdapter
    {
        private readonly MechanicalKey _mechanicalKey;

        public KeyListItemMechanicalKeyAdapter(MechanicalKey mechanicalKey)
        {
            _mechanicalKey = mechanicalKey;
            IDSystem = mechanicalKey.IDSystem;
            ID = new KeyListItemID(KeyListItemType.MechanicalKey, mechanicalKey.ID);
        }

        /// <summary>
        /// Returns the underlying MechanicalKey
        /// </summary>
        public MechanicalKey UnderlyingMechanicalKey { get { return _mechanicalKey; } }

        /// <summary>
        /// Returns or sets the name of the key
        /// </summary>
        public override string Name
        {
            get { return _mechanicalKey.Name; }
            set
            {
                if (_mechanicalKey.Name == value)
                    return;
                _mechanicalKey.Name = value;
                Changed(nameof(Name));
            }
        }
        /// <summary>
        /// Returns or sets the marking of the key
        /// </summary>
        public override string Marking
        {
            get { return _mechanicalKey.Marking; }
            set
            {
                if (_mechanicalKey.Marking == value)
                    return;
                _mechanicalKey.Marking = value;
                Changed(nameof(Marking));
            }
        }
        /// <summary>
        /// Returns the alternative marking of the key
        /// </summary>
        public override string AltMarking { get { return _mechanicalKey.AltMarking; } }
        /// <summary>
        /// Returns or sets the status of the key
        /// </summary>
        public override KeyStatus Status
        {
            get { return _mechanicalKey.Status; }
            set
            {
                if (_mechanicalKey.Status == value)
                    return;
                _mechanicalKey.Status = value;
                Changed(nameof(Status));
            }
        }
        /// <summary>
        /// Returns the key holder
        /// </summary>
        protected override Person KeyHolder { get { return _mechanicalKey.KeyHolder; } }
        /// <summary>
        /// Returns the last hand-out of the key
        /// </summary>
        protected override HandOut HandOut { get { return _mechanicalKey.HandOut; } }

        /// <inheritdoc />
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(Name):
                    return new MechanicalKeyValidator().ValidateName(Name);
                case nameof(Marking):
                    return new MechanicalKeyValidator().ValidateMarking(Marking);
            }
            return new CustomValidationResult();
        }
    }
}
