/*
 * Describes a remote programming device of a system: external id, name, marking, host name and MAC
 * address, type, status, version numbers, group numbers, a CLIQ uid, the last heartbeat time and
 * two certificate byte arrays. Each setter stores a differing value and then calls Changed with
 * its property name; equal values return at once. No member reads another, so the properties can
 * be set in any order.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Types.RemotePDs;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Remote programming device (wall PD) of a system.
    /// </summary>
    public class RemotePD : SystemIndexedEntity<int>
    {
        private string _idExternal = "";
        private string _name = "";
        private string _marking = "";
        /// <summary>
        /// Hostname and MACAddress are plain strings that start empty; their format is not checked
        /// here.
        /// </summary>
        private string _hostname = "";
        private string _macAddress = "";
        private RemotePDType _type;
        private RemotePDStatus _status;
        /// <summary>
        /// Kept apart from FirmwareVersion; setting one does not change the other.
        /// </summary>
        private int _version;
        /// <summary>
        /// Starts with a new FirmwareVersion instead of null, so reading it on a fresh device gives
        /// an object.
        /// </summary>
        private FirmwareVersion _firmwareVersion = new FirmwareVersion();
        private int _brisaniaGroup;
        private int _cliqGroup;
        private int _cliquid;
        /// <summary>
        /// Null until a heartbeat time is assigned; null and a value compare unequal, so the first
        /// non-null assignment always calls Changed.
        /// </summary>
        private DateTime? _lastHeartbeat;
        /// <summary>
        /// Both certificate arrays start null.
        /// </summary>
        private byte[] _wallPDCertificate;
        private byte[] _wallPDCertificatePrivate;

        public RemotePD() : base()
        {
        }

        public string IDExternal
        {
            get { return _idExternal; }
            set
            {
                if (_idExternal == value)
                    return;
                _idExternal = value;
                Changed(nameof(IDExternal));
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                Changed(nameof(Name));
            }
        }

        public string Marking
        {
            get { return _marking; }
            set
            {
                if (_marking == value)
                    return;
                _marking = value;
                Changed(nameof(Marking));
            }
        }

        public string Hostname
        {
            get { return _hostname; }
            set
            {
                if (_hostname == value)
                    return;
                _hostname = value;
                Changed(nameof(Hostname));
            }
        }

        public string MACAddress
        {
            get { return _macAddress; }
            set
            {
                if (_macAddress == value)
                    return;
                _macAddress = value;
                Changed(nameof(MACAddress));
            }
        }

        public RemotePDType Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                    return;
                _type = value;
                Changed(nameof(Type));
            }
        }

        public RemotePDStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;
                _status = value;
                Changed(nameof(Status));
            }
        }

        public int Version
        {
            get { return _version; }
            set
            {
                if (_version == value)
                    return;
                _version = value;
                Changed(nameof(Version));
            }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                // The early return uses the == of FirmwareVersion; unless that type overloads it,
                // a different instance with equal contents still calls Changed, and changes made
                // inside the stored instance do not call it.
                if (_firmwareVersion == value)
                    return;
                _firmwareVersion = value;
                Changed(nameof(FirmwareVersion));
            }
        }

        public int BRISANIAGroup
        {
            get { return _brisaniaGroup; }
            set
            {
                if (_brisaniaGroup == value)
                    return;
                _brisaniaGroup = value;
                Changed(nameof(BRISANIAGroup));
            }
        }

        public int CLIQGroup
        {
            get { return _cliqGroup; }
            set
            {
                if (_cliqGroup == value)
                    return;
                _cliqGroup = value;
                Changed(nameof(CLIQGroup));
            }
        }

        public int CLIQUID
        {
            get { return _cliquid; }
            set
            {
                // A plain int compared by value; 0 is stored like any other value.
                if (_cliquid == value)
                    return;
                _cliquid = value;
                Changed(nameof(CLIQUID));
            }
        }

        public DateTime? LastHeartbeat
        {
            get { return _lastHeartbeat; }
            set
            {
                if (_lastHeartbeat == value)
                    return;
                _lastHeartbeat = value;
                Changed(nameof(LastHeartbeat));
            }
        }

        public byte[] WallPDCertificate
        {
            get { return _wallPDCertificate; }
            set
            {
                // The == on byte[] compares references, so a new array with identical bytes still
                // calls Changed, while changing bytes inside the stored array does not.
                if (_wallPDCertificate == value)
                    return;
                _wallPDCertificate = value;
                Changed(nameof(WallPDCertificate));
            }
        }

        public byte[] WallPDCertificatePrivate
        {
            get { return _wallPDCertificatePrivate; }
            set
            {
                // Uses the same reference comparison as WallPDCertificate; the two arrays are set
                // independently of each other.
                if (_wallPDCertificatePrivate == value)
                    return;
                _wallPDCertificatePrivate = value;
                Changed(nameof(WallPDCertificatePrivate));
            }
        }
    }
}
