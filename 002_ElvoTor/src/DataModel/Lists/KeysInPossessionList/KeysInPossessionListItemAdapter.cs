using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Represents an adapter of a key (can be one of mechanical key, cliq key or normal key) to provide a common space for all of them
    /// </summary>
    public class KeysInPossessionListItemAdapter : SystemIndexedEntity<KeysInPossessionListItemID>
    {
        /// <summary>
        /// Base for the key adapters, which override Name, Marking, Status and HandInDateTime to
        /// read from the wrapped key.
        /// </summary>
        public KeysInPossessionListItemAdapter()
        {
        }

        private IKeyListService _KeyListService;
        /// <summary>
        /// Returns the KeyListService
        /// </summary>
        protected IKeyListService KeyListService
        {
            get
            {
                // Resolved on first access and then cached for the lifetime of this adapter.
                if (_KeyListService == null)
                    _KeyListService = ServiceLocator.Current.GetService<IKeyListService>();
                return _KeyListService;
            }
        }

        /// <summary>
        /// Used only when a subclass does not override Name; it starts empty rather than null.
        /// </summary>
        private string _Name = "";
        /// <summary>
        /// Returns or sets the name of the key.
        /// </summary>
        public virtual string Name { get { return _Name; } set { _Name = value; } }
        private string _Marking = "";
        /// <summary>
        /// Returns or sets the marking of the key.
        /// </summary>
        public virtual string Marking { get { return _Marking; } set { _Marking = value; } }

        /// <summary>
        /// Returns the status of the key.
        /// </summary>
        public virtual KeyStatus Status { get; set; }

        /// <summary>
        /// Never assigned, so the base implementation always returns DateTime.MinValue and never
        /// null.
        /// </summary>
        private readonly DateTime _HandInDateTime = DateTime.MinValue;
        /// <summary>
        /// Returns the data of the last key hand out, null if the key did not belong to any person.
        /// </summary>
        public virtual DateTime HandInDateTime { get { return _HandInDateTime; } }
    }
}
