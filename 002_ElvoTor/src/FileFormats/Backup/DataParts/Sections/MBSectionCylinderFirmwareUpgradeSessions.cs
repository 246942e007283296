/*
 * Carries a system's cylinder firmware upgrade sessions between the transceivers and the backup
 * file on three levels: the Sessions list, each session's header fields, and the session's items
 * held in its SessionItems member. GetData works down from the sessions of idSystem, copying each
 * header and passing the source session on to SessionItems. SaveData creates each session first
 * and then hands SessionItems the session object it built. At item level, the firmware version is
 * flattened into three integers and Side and ActiveFirmware into bytes, and restore applies the
 * same casts in reverse.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionCylinderFirmwareUpgradeSessionItem : MBDataPart
    {
        #region Constructors

        public MBSectionCylinderFirmwareUpgradeSessionItem()
        {
            IDSystem = 0;
            IDSession = 0;
            ID = 0;
            IDCylinder = 0;
            Side = 0;
            Command = 0;
            CommandResult = 0;
            ActiveFirmware = 0;
            FirmwareVersionMajor = 0;
            FirmwareVersionMinor = 0;
            FirmwareVersionStamp = 0;
        }

        #endregion Constructors

        #region Public Properties

        public int IDSystem { get; set; }

        public int IDSession { get; set; }

        public int ID { get; set; }

        public int IDCylinder { get; set; }

        public byte Side { get; set; }

        public byte Command { get; set; }

        public byte CommandResult { get; set; }

        public byte ActiveFirmware { get; set; }

        public int FirmwareVersionMajor { get; set; }

        public int FirmwareVersionMinor { get; set; }

        public int FirmwareVersionStamp { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void GetData(MBContext context, CylinderFirmwareUpgradeSessionItem sessionItem)
        {
            IDSystem = sessionItem.IDSystem;
            IDSession = sessionItem.IDSession;
            ID = sessionItem.ID;
            IDCylinder = sessionItem.IDCylinder;
            // Side and ActiveFirmware are narrowed to byte here and cast back to their enum types
            // in SaveData.
            Side = (byte)sessionItem.Side;
            Command = sessionItem.Command;
            CommandResult = sessionItem.CommandResult;
            ActiveFirmware = (byte)sessionItem.ActiveFirmware;
            FirmwareVersionMajor = sessionItem.FirmwareVersion.Major;
            FirmwareVersionMinor = sessionItem.FirmwareVersion.Minor;
            FirmwareVersionStamp = sessionItem.FirmwareVersion.Stamp;
        }

        public void SaveData(MBContext context)
        {
            var item = new CylinderFirmwareUpgradeSessionItem();
            // A session takes its idSystem from its caller, but an item is restored with the
            // IDSystem, IDSession and ID read from the file.
            item.IDSystem = IDSystem;
            item.IDSession = IDSession;
            item.ID = ID;
            item.IDCylinder = IDCylinder;
            item.Side = (ElvoTor.Types.Cylinders.CylinderSide)Side;
            item.Command = Command;
            item.CommandResult = CommandResult;
            item.ActiveFirmware = (CylinderFirmwareUpgradeActiveFirmware)ActiveFirmware;
            // The three numbers are written into item.FirmwareVersion in place, so this relies on
            // a newly constructed item already having that object.
            item.FirmwareVersion.Major = FirmwareVersionMajor;
            item.FirmwareVersion.Minor = FirmwareVersionMinor;
            item.FirmwareVersion.Stamp = FirmwareVersionStamp;

            CylinderFirmwareUpgradeSessionItemsTransceiver.CreateCylinderFirmwareUpgradeSessionItem(item);
        }

        #endregion Public Methods
    }

    public class MBSectionCylinderFirmwareUpgradeSession : MBDataPart
    {
        #region Constructors

        public MBSectionCylinderFirmwareUpgradeSession()
        {
            IDSystem = 0;
            ID = 0;
            IDCKey = 0;
            // SessionDateTime stays a DateTime, so XmlSerializer writes it in its own date-time
            // format rather than the fixed text layout used by the audit-trail sections.
            SessionDateTime = System.DateTime.MinValue;
            SessionItems = new MBSectionCylinderFirmwareUpgradeSessionItems();
        }

        #endregion Constructors

        #region Public Properties

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDCKey { get; set; }

        public DateTime SessionDateTime { get; set; }

        public MBSectionCylinderFirmwareUpgradeSessionItems SessionItems { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void GetData(MBContext context, CylinderFirmwareUpgradeSession session)
        {
            IDSystem = session.IDSystem;
            ID = session.ID;
            IDCKey = session.IDCKey;
            SessionDateTime = session.SessionDateTime;
            // The whole source session is passed on, so SessionItems receives the record it
            // belongs to.
            SessionItems.GetData(context, session);
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var item = new CylinderFirmwareUpgradeSession();
            // The session is recreated under the idSystem argument, while its ID and IDCKey come
            // from the file.
            item.IDSystem = idSystem;
            item.ID = ID;
            item.IDCKey = IDCKey;
            item.SessionDateTime = SessionDateTime;

            CylinderFirmwareUpgradeSession newItem = CylinderFirmwareUpgradeSessionsTransceiver.CreateCylinderFirmwareUpgradeSession(item);
            // SessionItems is saved only after CreateCylinderFirmwareUpgradeSession has returned
            // for the item built above.
            SessionItems.SaveData(context, item);
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Cylinder firmware upgrade sessions of a system, one "Session" element each.
    /// </summary>
    [XmlRoot("CylinderFirmwareUpgradeSessions")]
    public class MBSectionCylinderFirmwareUpgradeSessions : MBDataPart
    {
        public MBSectionCylinderFirmwareUpgradeSessions()
        {
            Sessions = new List<MBSectionCylinderFirmwareUpgradeSession>();
        }

        [XmlElement("Session")]
        public List<MBSectionCylinderFirmwareUpgradeSession> Sessions { get; set; }

        /// <summary>
        /// Each fetched session becomes a new entry appended to Sessions, in the order the
        /// transceiver returns them.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var sessions = CylinderFirmwareUpgradeSessionsTransceiver.GetCylinderFirmwareUpgradeSessionsBySystem(idSystem);
            for (int i = 0; i < sessions.Count; i++)
            {
                var mbSession = new MBSectionCylinderFirmwareUpgradeSession();
                mbSession.GetData(context, sessions[i]);
                Sessions.Add(mbSession);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            // Sessions are restored in list order, each with its header before its items.
            for (int i = 0; i < Sessions.Count; i++)
            {
                Sessions[i].SaveData(context, idSystem);
            }
        }
    }
}
