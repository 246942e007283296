using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.CKeys;
using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Represents an adapter for CKeys, creates an adapter for a given CKey
    /// </summary>
    public class KeysInPossessionListItemCKeyAdapter : KeysInPossessionListItemAdapter
    {
        /// <summary>
        /// Reads and writes pass straight through to this key, so edits change the CKey object
        /// itself.
        /// </summary>
        CKey _CKey;
        public KeysInPossessionListItemCKeyAdapter(CKey cKey)
        {
            _CKey = cKey;
            IDSystem = cKey.IDSystem;
            // Any type other than Master or SubMaster falls back to NormalCKey, which includes
            // types added later.
            var itemType = KeysInPossessionListItemType.NormalCKey;
            switch (cKey.Type)
            {
                case CKeyType.Master:
                    itemType = KeysInPossessionListItemType.MasterCKey;
                    break;
                case CKeyType.SubMaster:
                    itemType = KeysInPossessionListItemType.SubmasterCKey;
                    break;
            }
            // The item type is part of the ID, so a CKey and another key kind with the same
            // numeric ID stay distinct.
            ID = new KeysInPossessionListItemID(itemType, cKey.ID);
        }

        /// <summary>
        /// Returns the underlying key
        /// </summary>
        public CKey UnderlyingCKey { get { return _CKey; } }
        /// <summary>
        /// Returns or sets the key name
        /// </summary>
        public override string Name
        {
            get { return _CKey.Name; }
            set
            {
                // Notifies only on a real change, so identical values do not mark the row as
                // changed.
                if (_CKey.Name == value)
                    return;
                _CKey.Name = value;
                Changed(nameof(Name));
            }
        }
        /// <summary>
        /// Returns or sets the key marking
        /// </summary>
        public override string Marking
        {
            get { return _CKey.Marking; }
            set
            {
                if (_CKey.Marking == value)
                    return;
                _CKey.Marking = value;
                Changed(nameof(Marking));
            }
        }

        /// <summary>
        /// Returns the status of a normal key
        /// </summary>
        public CKeyStatus Status
        {
            get { return _CKey.Status; }
            set
            {
                if (_CKey.Status == value)
                    return;
                _CKey.Status = value;
                Changed(nameof(Status));
            }
        }

        /// <summary>
        /// Returns the hand in date of the last hand out for th key
        /// </summary>
        public override DateTime HandInDateTime
        {
            // Throws if the key has no HandOut instance; nothing here checks for null.
            get { return _CKey.HandOut.HandInDateTime; }
        }

        /// <summary>
        /// Validates the instance.
        /// </summary>
        /// <param name="columnName">Column to be validated.</param>
        /// <returns>Returns the result of the validation.</returns>
        protected override CustomValidationResult Validate(string columnName)
        {
            // Only Name is validated for CKeys, so Marking is never checked for this key kind.
            if (columnName == nameof(Name))
                return new CKeyValidator().ValidateName(Name);

            return new CustomValidationResult();
        }
    }
}
