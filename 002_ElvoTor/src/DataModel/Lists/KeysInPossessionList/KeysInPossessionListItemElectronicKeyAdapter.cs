using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;
using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Represents an adapter for ElectronicKeys, creats an adapter for a given ElectronicKey
    /// </summary>
    public class KeysInPossessionListItemElectronicKeyAdapter : KeysInPossessionListItemAdapter
    {
        /// <summary>
        /// Edits are written through to this ElectronicKey, so the adapter carries no separate copy
        /// of the data.
        /// </summary>
        ElectronicKey _ElectronicKey;
        public KeysInPossessionListItemElectronicKeyAdapter(ElectronicKey electronicKey)
        {
            _ElectronicKey = electronicKey;
            IDSystem = electronicKey.IDSystem;
            // Tagged as ElectronicKey so the composite ID cannot clash with a mechanical key or
            // CKey that has the same numeric ID.
            ID = new KeysInPossessionListItemID(KeysInPossessionListItemType.ElectronicKey, electronicKey.ID);
        }

        /// <summary>
        /// Returns the underlying ElectronicKey
        /// </summary>
        public ElectronicKey UnderlyingElectronicKey { get { return _ElectronicKey; } }
        /// <summary>
        /// Returns or sets the key name
        /// </summary>
        public override string Name
        {
            get { return _ElectronicKey.Name; }
            set
            {
                // Equal values return early so that no change notification is raised.
                if (_ElectronicKey.Name == value)
                    return;
                _ElectronicKey.Name = value;
                Changed(nameof(Name));
            }
        }
        /// <summary>
        /// Returns or sets the key marking
        /// </summary>
        public override string Marking
        {
            get { return _ElectronicKey.Marking; }
            set
            {
                if (_ElectronicKey.Marking == value)
                    return;
                _ElectronicKey.Marking = value;
                Changed(nameof(Marking));
            }
        }

        /// <summary>
        /// Returns the status of a normal key
        /// </summary>
        public override KeyStatus Status
        {
            // This overrides the base Status, so code holding the base adapter type sees the real
            // key status.
            get { return _ElectronicKey.Status; }
            set
            {
                if (_ElectronicKey.Status == value)
                    return;
                _ElectronicKey.Status = value;
                Changed(nameof(Status));
            }
        }

        /// <summary>
        /// Returns the hand in date of the last hand out for th key
        /// </summary>
        public override DateTime HandInDateTime
        {
            // Relies on the key always having a HandOut object; a null HandOut throws here.
            get { return _ElectronicKey.HandOut.HandInDateTime; }
        }

        /// <inheritdoc />
        protected override CustomValidationResult Validate(string columnName)
        {
            // Name and Marking are both validated for electronic keys; other columns always pass.
            switch (columnName)
            {
                case nameof(Name):
                    return new ElectronicKeyValidator().ValidateName(Name);
                case nameof(Marking):
                    return new ElectronicKeyValidator().ValidateMarking(Marking);
            }
            return new CustomValidationResult();
        }
    }
}
