/*
 * Turns one row of the firmware upgrade session item result set into a
 * CylinderFirmwareUpgradeSessionItem. GenerateFieldIndexes must run first, replacing the -1
 * defaults with column positions looked up by name. Read then fills a new item for each call,
 * casting the side and active firmware bytes to enums. It leaves Command and CommandResult as raw
 * bytes and joins three integer columns into one FirmwareVersion.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a cylinder firmware upgrade session item result set so rows can be read by index.
    /// </summary>
    public class CylinderFirmwareUpgradeSessionItemFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        /// <summary>
        /// IDSession and IDCylinder are kept as plain integer columns; Read does not resolve them
        /// into other objects.
        /// </summary>
        public int IDSession = -1;
        public int IDCylinder = -1;
        /// <summary>
        /// Side and ActiveFirmware are byte columns that Read casts to enums.
        /// </summary>
        public int Side = -1;
        public int Command = -1;
        public int CommandResult = -1;
        public int ActiveFirmware = -1;
        /// <summary>
        /// The three version columns have no matching property; Read combines them into
        /// FirmwareVersion.
        /// </summary>
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;

        public CylinderFirmwareUpgradeSessionItemFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Reports true once IDSystem holds anything but -1, whatever the other ten indexes
                // hold.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Every call overwrites all eleven cached positions, so the latest result set given
        /// decides the column order used by Read.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDSession = rows.GetFieldIndex("IDSession");
            this.IDCylinder = rows.GetFieldIndex("IDCylinder");
            this.Side = rows.GetFieldIndex("Side");
            this.Command = rows.GetFieldIndex("Command");
            this.CommandResult = rows.GetFieldIndex("CommandResult");
            this.ActiveFirmware = rows.GetFieldIndex("ActiveFirmware");
            this.FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            this.FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            this.FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public CylinderFirmwareUpgradeSessionItem Read(IDatabaseRows rows)
        {
            // The scope object is disposed when the block exits, on return or on exception.
            using (new ValidationsIgnorer())
            {
                CylinderFirmwareUpgradeSessionItem result = new CylinderFirmwareUpgradeSessionItem();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDSession = rows.GetInteger(this.IDSession);
                result.IDCylinder = rows.GetInteger(this.IDCylinder);
                // The byte is cast to CylinderSide without checking, so an unknown value gives an
                // undefined enum member and not an error.
                result.Side = (CylinderSide)rows.GetByte(this.Side);
                // Command and CommandResult stay as plain bytes here, with no enum meaning
                // attached.
                result.Command = rows.GetByte(this.Command);
                result.CommandResult = rows.GetByte(this.CommandResult);
                result.ActiveFirmware = (CylinderFirmwareUpgradeActiveFirmware)rows.GetByte(this.ActiveFirmware);
                // Major, minor and stamp go to the constructor in that order; for example column
                // values 1, 4 and 200 give new FirmwareVersion(1, 4, 200).
                result.FirmwareVersion = new FirmwareVersion(rows.GetInteger(this.FirmwareVersionMajor), rows.GetInteger(this.FirmwareVersionMinor), rows.GetInteger(this.FirmwareVersionStamp));

                return result;
            }
        }
    }
}
