using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;
using System;

namespace ElvoTor.DataModel.Lists.KeyList
{
    /// <summary>
    /// Represents an electronic key in the key list; edits are written through to the key.
    /// </summary>
    public class KeyListItemElectronicKeyAdapter : KeyListItemAdapter
    {
        private readonly ElectronicKey _electronicKey;

        public KeyListItemElectronicKeyAdapter(ElectronicKey electronicKey)
        {
            _electronicKey = electronicKey;
            IDSystem = electronicKey.IDSystem;
            ID = new KeyListItemID(KeyListItemType.ElectronicKey, electronicKey.ID);
        }

        /// <summary>
        /// Returns the underlying ElectronicKey
        /// </summary>
        public ElectronicKey UnderlyingElectronicKey { get { return _electronicKey; } }

        /// <summary>
        /// Returns or sets the name of the key
        /// </summary>
        public override string Name
        {
            get { return _electronicKey.Name; }
            set
            {
                if (_electronicKey.Name == value)
                    return;
                _electronicKey.Name = value;
                Changed(nameof(Name));
            }
        }
        /// <summary>
        /// Returns or sets the marking of the key
        /// </summary>
        public override string Marking
        {
            get { return _electronicKey.Marking; }
            set
            {
                if (_electronicKey.Marking == value)
                    return;
                _electronicKey.Marking = value;
                Changed(nameof(Marking));
            }
        }
        /// <summary>
        /// Returns the alternative marking of the key
        /// </summary>
        public override string AltMarking { get { return _electronicKey.AltMarking; } }
        /// <summary>
        /// Returns or sets the status of the key
        /// </summary>
        public override KeyStatus Status
        {
            get { return _electronicKey.Status; }
            set
            {
                if (_electronicKey.Status == value)
                    return;
                _electronicKey.Status = value;
                Changed(nameof(Status));
            }
        }
        /// <summary>
        /// Returns the device type of the key
        /// </summary>
        public override KeyDeviceType DeviceType { get { return _electronicKey.DeviceType; } }
        /// <summary>
        /// Returns the key holder
        /// </summary>
        protected override Person KeyHolder { get { return _electronicKey.KeyHolder; } }
        /// <summary>
        /// Returns the last hand-out of the key
        /// </summary>
        protected override HandOut HandOut { get { return _electronicKey.HandOut; } }
        /// <summary>
        /// Returns the last DST update of the key
        /// </summary>
        public override DateTime? LastDSTUpdate { get { return _electronicKey.LastDSTUpdate; } }
        /// <summary>
        /// Returns the validity mode of the key
        /// </summary>
        public override KeyValidityMode? ValidityMode { get { return _electronicKey.ValidityMode; } }
        /// <summary>
        /// Returns the start of validity of the key
        /// </summary>
        public override DateTime? ValidityFrom { get { return _electronicKey.ValidityFrom; } }
        /// <summary>
        /// Returns the end of validity of the key
        /// </summary>
        public override DateTime? ValidityTo { get { return _electronicKey.ValidityTo; } }
        /// <summary>
        /// Returns the last remote update of the key
        /// </summary>
        public override DateTime? LastRemoteUpdate { get { return _electronicKey.LastRemoteUpdate; } }
        /// <summary>
        /// Returns the end of revalidation, null when the key is not revalidable
        /// </summary>
        public override DateTime? RevalidationTo { get { return _electronicKey.Revalidable ? _electronicKey.EndRevalidation : (DateTime?)null; } }

        /// <inheritdoc />
        protected override CustomValidationResult Validate(string columnName)
        {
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
