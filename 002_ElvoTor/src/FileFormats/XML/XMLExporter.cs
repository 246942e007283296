/*
 * Turns one system from the data layer into an XML locking system file. Export reads the system,
 * then its key lines, key groups and remote PDs from services found through the service locator,
 * and maps each into the XML data model. Key groups point to their key cutting by the same id that
 * GetXMLID gives that key line's cutting, so the two must stay in step. The finished model is
 * serialized to the file in one pass, and any failure along the way is logged and reported as
 * false.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Interfaces;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML
{
    /// <summary>
    /// Writes a system's key lines, key groups and remote PDs as an XML locking system file, in the
    /// form XMLImporter reads.
    /// </summary>
    public class XMLExporter : IXMLExporter
    {
        #region Public methods

        /// <summary>
        /// Writes the system to the file; false when it could not be written.
        /// </summary>
        public bool Export(string fileName, int idSystem)
        {
            // One try covers the whole export, so a failure in any service call, mapping step or
            // file write ends it with false and nothing is rethrown.
            try
            {
                SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(idSystem);

                XMLLockingSystem data = new XMLLockingSystem();
                // The system's Version is cast to int to become the file's export version.
                data.ExportVersion = (int)system.Version;
                data.MKSInfo.MKSName = system.SystemNumber;

                var keyLines = ServiceLocator.Current.GetService<IKeyLinesTransceiver>().GetKeyLinesBySystem(idSystem);
                foreach (KeyLine keyLine in keyLines)
                {
                    // Each key line becomes a key cutting whose id comes from GetXMLID, which the
                    // key group references further down must match.
                    data.KeyCuttings.Add(new XMLKeyCutting() { ID = GetXMLID(keyLine), Name = keyLine.Name, Marking = keyLine.Marking });
                }

                foreach (KeyGroup keyGroup in ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsBySystem(idSystem))
                {
                    XMLKeyGroup xmlKeyGroup = new XMLKeyGroup();
                    xmlKeyGroup.ID = keyGroup.IDExternal;
                    xmlKeyGroup.Name = keyGroup.Name;
                    // Only groups whose CLIQ F code is DynamicKey are written as TK; every other
                    // code, whatever it is, becomes NK.
                    xmlKeyGroup.DeviceType = keyGroup.CLIQFCode == CLIQAPIFCode.DynamicKey ? XMLKeyDeviceType.TK : XMLKeyDeviceType.NK;
                    xmlKeyGroup.GR = keyGroup.CLIQGroup;
                    // Finds the key line whose ID equals the group's IDKeyLine and uses its XML
                    // id; when no key line matches, the reference is an empty string, not null.
                    xmlKeyGroup.KeyCuttingReference.Ref = keyLines.Where(k => k.ID == keyGroup.IDKeyLine).Select(GetXMLID).FirstOrDefault() ?? "";
                    xmlKeyGroup.BrokenSID = keyGroup.GroupSIDWrong;
                    // FuturePlanned is true only when the group's status is Planned.
                    xmlKeyGroup.FuturePlanned = keyGroup.Status == KeyStatus.Planned;
                    data.KeyGroups.Add(xmlKeyGroup);
                }

                foreach (RemotePD remotePD in ServiceLocator.Current.GetService<IRemotePDsService>().GetRemotePDsBySystem(idSystem))
                {
                    XMLRemotePD xmlRemotePD = new XMLRemotePD();
                    // The id is a type prefix, group and UID joined by underscores: a mobile PD
                    // with CLIQ group 5 and UID 12 gives "39_5_12", and any other type gives
                    // "38_5_12".
                    xmlRemotePD.ID = (remotePD.Type == RemotePDType.MobilePD ? 39 : 38) + "_" + remotePD.CLIQGroup + "_" + remotePD.CLIQUID;
                    xmlRemotePD.Name = remotePD.Name;
                    xmlRemotePD.Marking = remotePD.Marking;
                    // Types other than MobilePD are all written as WALL_PD, the same split as the
                    // 39 or 38 id prefix above.
                    xmlRemotePD.DeviceType = remotePD.Type == RemotePDType.MobilePD ? XMLRemotePDType.MOBILE_PD : XMLRemotePDType.WALL_PD;
                    xmlRemotePD.Generation = remotePD.Version;
                    xmlRemotePD.GR = remotePD.CLIQGroup;
                    xmlRemotePD.UID = remotePD.CLIQUID;
                    xmlRemotePD.Firmware.Major = remotePD.FirmwareVersion.Major;
                    xmlRemotePD.Firmware.Minor = remotePD.FirmwareVersion.Minor;
                    xmlRemotePD.Firmware.Stamp = remotePD.FirmwareVersion.Stamp;
                    xmlRemotePD.MacAddress = remotePD.MACAddress;
                    xmlRemotePD.Hostname = remotePD.Hostname;
                    data.RemotePDs.Add(xmlRemotePD);
                }

                // File.Create creates the file or overwrites an existing one. If serialization
                // then throws, the file stays behind partly written while Export returns false.
                using (FileStream stream = File.Create(fileName))
                {
                    new XmlSerializer(typeof(XMLLockingSystem)).Serialize(stream, data);
                }

                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged and false is returned, so callers learn only that the
                // export failed, not why.
                ServiceLocator.Current.GetService<ILogManager>().LogException(ex);
                return false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A key line's id in the file: its external ID, or its own ID when it has none.
        /// </summary>
        private static string GetXMLID(KeyLine keyLine)
        {
            // A key line with IDExternal "KL-A" is written as "KL-A", while one with a null or
            // empty IDExternal and ID 7 is written as "7".
            return string.IsNullOrEmpty(keyLine.IDExternal) ? keyLine.ID.ToString() : keyLine.IDExternal;
        }

        #endregion
    }
}
