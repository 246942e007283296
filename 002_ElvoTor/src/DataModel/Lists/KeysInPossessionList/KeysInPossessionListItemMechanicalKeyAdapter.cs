using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;
using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Represents an adapter for MechanicalKeys
    /// </summary>
    public class KeysInPossessionListItemMechanicalKeyAdapter : KeysInPossessionListItemAdapter
    {
        /// <summary>
        /// Edits are written straight through to this MechanicalKey object.
        /// </summary>
        MechanicalKey _MechanicalKey;
        public KeysInPossessionListItemMechanicalKeyAdapter(MechanicalKey mechanicalKey)
        {
            _MechanicalKey = mechanicalKey;
            IDSystem = mechanicalKey.IDSystem;
            // Tagged as MechanicalKey so the numeric ID stays unique among keys of other kinds.
            ID = new KeysInPossessionListItemID(KeysInPossessionListItemType.MechanicalKey, mechanicalKey.ID);
        }

        /// <summary>
        /// Returns the underlying MechanicalKey
        /// </summary>
        public MechanicalKey UnderlyingMechanicalKey { get { return _MechanicalKey; } }
        /// <summary>
        /// Returns or sets the key name
        /// </summary>
        public override string Name
        {
            get { return _MechanicalKey.Name; }
            set
            {
                // Unchanged values return early so that no notification is raised.
                if (_MechanicalKey.Name == value)
                    return;
                _MechanicalKey.Name = value;
                Changed(nameof(Name));
            }
        }
        /// <summary>
        /// Returns or sets the key marking
        /// </summary>
        public override string Marking
        {
            get { return _MechanicalKey.Marking; }
            set
            {
                if (_MechanicalKey.Marking == value)
                    return;
                _MechanicalKey.Marking = value;
                Changed(nameof(Marking));
            }
        }

        /// <summary>
        /// Returns the status of a normal key
        /// </summary>
        public override KeyStatus Status
        {
            // Overrides the base Status so lists see the status of the mechanical key.
            get { return _MechanicalKey.Status; }
            set
            {
                if (_MechanicalKey.Status == value)
                    return;
                _MechanicalKey.Status = value;
                Changed(nameof(Status));
            }
        }

        /// <summary>
        /// Returns the hand in date of the last hand out for th key
        /// </summary>
        public override DateTime HandInDateTime
        {
            // Throws if HandOut is null; this getter does not guard against it.
            get { return _MechanicalKey.HandOut.HandInDateTime; }
        }

        /// <inheritdoc />
        protected override CustomValidationResult Validate(string columnName)
        {
            // Name and Marking are validated here with the mechanical key rules.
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
