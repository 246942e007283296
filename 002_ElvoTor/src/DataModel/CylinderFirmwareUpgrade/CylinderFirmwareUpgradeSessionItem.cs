/*
 * Records one cylinder's part in a firmware upgrade session: the session and cylinder ids, the
 * side, the command byte and its result, the active firmware and the firmware version. Every
 * setter except FirmwareVersion's returns early on an unchanged value and otherwise raises a
 * property-changed notification. The Cylinder object is fetched lazily from IDSystem and
 * IDCylinder and cached until IDCylinder changes. IDSession is kept only as a key, with no cached
 * session object.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.CylinderFirmwareUpgrade
{
    public class CylinderFirmwareUpgradeSessionItem : SystemIndexedEntity<int>
    {
        public CylinderFirmwareUpgradeSessionItem()
        {
        }

        #region Properties

        private int _IDSession;
        public int IDSession
        {
            get
            {
                return _IDSession;
            }
            set
            {
                // Setting the same id again raises nothing.
                if (_IDSession == value)
                    return;

                _IDSession = value;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_IDSession);
            }
        }

        private int _IDCylinder;
        public int IDCylinder
        {
            get
            {
                return _IDCylinder;
            }
            set
            {
                if (_IDCylinder == value)
                    return;

                _IDCylinder = value;
                // Clearing the cache makes the next Cylinder read fetch the new id, and Cylinder
                // is announced too so bound views re-read it.
                _Cylinder = null;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_IDCylinder);
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_Cylinder);
            }
        }

        private Cylinder _Cylinder;
        public Cylinder Cylinder
        {
            get
            {
                if (_Cylinder == null)
                {
                    // IDSystem takes part in the lookup, so it must already be set. If the finder
                    // returns null, nothing is remembered and each later read repeats the lookup.
                    _Cylinder = new CylinderLazyFinder().Get(this.IDSystem, IDCylinder);
                }
                return _Cylinder;
            }
        }

        private CylinderSide _Side;
        public CylinderSide Side
        {
            get
            {
                return _Side;
            }
            set
            {
                if (_Side == value)
                    return;

                _Side = value;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_Side);
            }
        }

        /// <summary>
        /// Kept as a raw byte with no range check, so any value from 0 to 255 is accepted.
        /// </summary>
        private byte _Command;
        public byte Command
        {
            get
            {
                return _Command;
            }
            set
            {
                if (_Command == value)
                    return;

                _Command = value;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_Command);
            }
        }

        /// <summary>
        /// Also a raw byte with no range check.
        /// </summary>
        private byte _CommandResult;
        public byte CommandResult
        {
            get
            {
                return _CommandResult;
            }
            set
            {
                if (_CommandResult == value)
                    return;

                _CommandResult = value;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_CommandResult);
            }
        }

        private CylinderFirmwareUpgradeActiveFirmware _ActiveFirmware;
        public CylinderFirmwareUpgradeActiveFirmware ActiveFirmware
        {
            get
            {
                return _ActiveFirmware;
            }
            set
            {
                if (_ActiveFirmware == value)
                    return;

                _ActiveFirmware = value;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_ActiveFirmware);
            }
        }

        /// <summary>
        /// Starts with a fresh instance, so reads return a non-null object until a caller assigns
        /// null.
        /// </summary>
        private FirmwareVersion _FirmwareVersion = new FirmwareVersion();
        public FirmwareVersion FirmwareVersion
        {
            get
            {
                return _FirmwareVersion;
            }
            // There is no equality check, so every assignment raises the notification, even
            // reassigning the same instance.
            set
            {
                _FirmwareVersion = value;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSessionItem_FirmwareVersion);
            }
        }

        #endregion
    }
}
