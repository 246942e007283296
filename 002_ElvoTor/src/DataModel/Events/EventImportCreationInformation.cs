/*
 * Holds import-creation data for one event element (an electronic key, mechanical key or
 * cylinder): the event id, the time, the CKey involved and the element's status. The composite ID
 * from the constructor carries the element type and id. GetElement loads the element through the
 * finder matching the requested type, and GetStatus turns the stored byte into KeyStatus or
 * CylinderStatus. CKey and its user are loaded lazily using IDSystem and cached until IDCKey
 * changes.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Cylinders;
using System;

namespace ElvoTor.DataModel.Events
{
    public class EventImportCreationInformation : SystemIndexedEntity<EventItemID>
    {
        public EventImportCreationInformation(EventElementType elementType, int idElement)
        {
            // The ID is fixed at construction, and GetElement reads IDElement from it.
            ID = new EventItemID(elementType, idElement);
        }

        #region Properties

        private int _IDEvent;
        public int IDEvent
        {
            get { return _IDEvent; }
            set
            {
                if (_IDEvent == value)
                    return;

                _IDEvent = value;
                this.Changed(PropertyNames.EventImportCreationInformation_IDEvent);
            }
        }

        private DateTime _ImportCreationDateTime = DateTime.MinValue;
        public DateTime ImportCreationDateTime
        {
            get { return _ImportCreationDateTime; }
            set
            {
                if (_ImportCreationDateTime == value)
                    return;

                _ImportCreationDateTime = value;
                this.Changed(PropertyNames.EventImportCreationInformation_ImportCreationDateTime);
            }
        }


        private int _IDCKey;
        public int IDCKey
        {
            get { return _IDCKey; }
            set
            {
                if (_IDCKey == value)
                    return;

                _IDCKey = value;
                // Both caches are cleared because CKeyUser is derived from CKey; only the IDCKey
                // change is announced.
                _CKey = null;
                _CKeyUser = null;
                this.Changed(PropertyNames.EventImportCreationInformation_IDCKey);
            }
        }

        private CKey _CKey;
        public CKey CKey
        {
            get
            {
                if (_CKey == null)
                {
                    _CKey = new Utils.LazyFinders.CKeyLazyFinder().Get(this.IDSystem, IDCKey);
                }
                return _CKey;
            }
        }

        private User _CKeyUser;
        public User CKeyUser
        {
            get
            {
                if (_CKeyUser == null)
                { 
                    // Reading CKeyUser first loads CKey and then looks up its IDUser; if CKey
                    // comes back null, this throws NullReferenceException.
                    _CKeyUser = new Utils.LazyFinders.UserLazyFinder().Get(this.IDSystem, CKey.IDUser);
                }
                return _CKeyUser;
            }
        }


        /// <summary>
        /// A single cache is shared by every T: the first successful GetElement call decides the
        /// stored object, and later calls cast that same object.
        /// </summary>
        private object _Element;
        public T GetElement<T>()
        {
            if (_Element == null)
            {
                // The first two tests are separate ifs, but no type matches both, so at most one
                // finder runs; any other T leaves _Element null.
                if (typeof(T) == typeof(ElectronicKey))
                {
                    _Element = new Utils.LazyFinders.ElectronicKeyLazyFinder().Get(this.IDSystem, ID.IDElement);    
                }
                if (typeof(T) == typeof(MechanicalKey))
                {
                    _Element = new Utils.LazyFinders.MechanicalKeyLazyFinder().Get(this.IDSystem, ID.IDElement);
                }
                else if (typeof(T) == typeof(Cylinder))
                {
                    _Element = new Utils.LazyFinders.CylinderLazyFinder().Get(this.IDSystem, ID.IDElement);
                }
            }
                        
            // With nothing loaded, a reference T gets null, while a value T throws on unboxing.
            return (T)_Element;
        }


        public T GetStatus<T>()
        {
            if (typeof(T) == typeof(KeyStatus))
            { 
                // Enum.ToObject maps the raw byte onto the enum; e.g. byte 2 gives the member
                // valued 2, or an unnamed value if none is defined.
                return (T)Enum.ToObject(typeof(KeyStatus), _ElementStatus);
            }
            else if (typeof(T) == typeof(CylinderStatus))
            {
                return (T)Enum.ToObject(typeof(CylinderStatus), _ElementStatus);
            }

            // Any other T gets its default, such as 0 or null.
            return default(T);
        }

        /// <summary>
        /// Stored raw so one field serves both key and cylinder statuses, and GetStatus interprets
        /// it per type.
        /// </summary>
        private byte _ElementStatus;
        public byte ElementStatus
        {
            get { return _ElementStatus; }
            set
            {
                if (_ElementStatus == value)
                    return;

                _ElementStatus = value;
                this.Changed(PropertyNames.EventImportCreationInformation_ElementStatus);
            }
        }

        #endregion
    }
}
