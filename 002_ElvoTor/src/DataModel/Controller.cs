/*
 * Controller entity whose setters call Changed only on a real change, plus three helpers.
 * CloneEntity builds a new instance with the same values, AssignEntity writes another instance's
 * values through the setters, and Compare checks two instances field by field. All three list the
 * same sixteen properties, so a new property has to be added to each one to be copied, assigned
 * and compared.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Controllers;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Remote controller of a system: its address, certificates and connection state.
    /// </summary>
    public class Controller : SystemIndexedEntity<int>
    {
        /// <summary>
        /// String fields start as empty strings, so a new controller reads "" rather than null, and
        /// assigning "" to it calls no Changed.
        /// </summary>
        private string _name = "";
        private string _marking = "";
        private string _ipAddress = "";
        private string _port = "";
        /// <summary>
        /// The only date that can be null. The other dates start at DateTime.MinValue instead.
        /// </summary>
        private DateTime? _lastHeartbeat;
        private bool _useCustomIP;
        private string _serverCertificateThumbprint = "";
        private string _serverGenericCertificateThumbprint = "";
        private DateTime _lastControllerCheck;
        /// <summary>
        /// Starts null. The class stores the bytes without reading them.
        /// </summary>
        private byte[] _certificateCA;
        private DateTime _serverCertificateExpirationDate;
        /// <summary>
        /// Enum fields start at the member whose numeric value is 0.
        /// </summary>
        private ControllerConnectionStatus _connectionStatus;
        private bool _connectionStatusRefreshMark;
        private DateTime _nextClosingTime;

        public Controller() : base()
        {
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // String == compares contents, so an equal string from another source returns
                // early. Every setter below follows the same pattern.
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

        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                if (_ipAddress == value)
                    return;
                _ipAddress = value;
                Changed(nameof(IPAddress));
            }
        }

        public string Port
        {
            get { return _port; }
            set
            {
                if (_port == value)
                    return;
                _port = value;
                Changed(nameof(Port));
            }
        }

        public DateTime? LastHeartbeat
        {
            get { return _lastHeartbeat; }
            set
            {
                // Lifted equality: null equals null and never equals a date, so going from null to
                // a value, or back, calls Changed.
                if (_lastHeartbeat == value)
                    return;
                _lastHeartbeat = value;
                Changed(nameof(LastHeartbeat));
            }
        }

        public bool UseCustomIP
        {
            get { return _useCustomIP; }
            set
            {
                if (_useCustomIP == value)
                    return;
                _useCustomIP = value;
                Changed(nameof(UseCustomIP));
            }
        }

        public string ServerCertificateThumbprint
        {
            get { return _serverCertificateThumbprint; }
            set
            {
                if (_serverCertificateThumbprint == value)
                    return;
                _serverCertificateThumbprint = value;
                Changed(nameof(ServerCertificateThumbprint));
            }
        }

        public string ServerGenericCertificateThumbprint
        {
            get { return _serverGenericCertificateThumbprint; }
            set
            {
                if (_serverGenericCertificateThumbprint == value)
                    return;
                _serverGenericCertificateThumbprint = value;
                Changed(nameof(ServerGenericCertificateThumbprint));
            }
        }

        public DateTime LastControllerCheck
        {
            get { return _lastControllerCheck; }
            set
            {
                if (_lastControllerCheck == value)
                    return;
                _lastControllerCheck = value;
                Changed(nameof(LastControllerCheck));
            }
        }

        public byte[] CertificateCA
        {
            get { return _certificateCA; }
            set
            {
                // Arrays compare by reference. A new array with the same bytes counts as a change,
                // while changing bytes inside the current array calls no Changed.
                if (_certificateCA == value)
                    return;
                _certificateCA = value;
                Changed(nameof(CertificateCA));
            }
        }

        public DateTime ServerCertificateExpirationDate
        {
            get { return _serverCertificateExpirationDate; }
            set
            {
                if (_serverCertificateExpirationDate == value)
                    return;
                _serverCertificateExpirationDate = value;
                Changed(nameof(ServerCertificateExpirationDate));
            }
        }

        public ControllerConnectionStatus ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                // Setting the status it already holds calls no Changed.
                if (_connectionStatus == value)
                    return;
                _connectionStatus = value;
                Changed(nameof(ConnectionStatus));
            }
        }

        public bool ConnectionStatusRefreshMark
        {
            get { return _connectionStatusRefreshMark; }
            set
            {
                // Bool flag: writing the same value twice calls Changed only the first time.
                if (_connectionStatusRefreshMark == value)
                    return;
                _connectionStatusRefreshMark = value;
                Changed(nameof(ConnectionStatusRefreshMark));
            }
        }

        public DateTime NextClosingTime
        {
            get { return _nextClosingTime; }
            set
            {
                if (_nextClosingTime == value)
                    return;
                _nextClosingTime = value;
                Changed(nameof(NextClosingTime));
            }
        }

        /// <summary>
        /// Create a copy of this object
        /// </summary>
        public Controller CloneEntity()
        {
            // The initializer goes through the setters, so the new object calls Changed for each
            // value that differs from its field defaults, such as a non-empty Name, but not for an
            // empty Marking. CertificateCA is the same array in both objects, so byte edits made
            // through one show up in the other.
            return new Controller()
            {
                IDSystem = IDSystem,
                ID = ID,
                Name = Name,
                Marking = Marking,
                IPAddress = IPAddress,
                Port = Port,
                LastHeartbeat = LastHeartbeat,
                UseCustomIP = UseCustomIP,
                ServerCertificateThumbprint = ServerCertificateThumbprint,
                ServerGenericCertificateThumbprint = ServerGenericCertificateThumbprint,
                LastControllerCheck = LastControllerCheck,
                CertificateCA = CertificateCA,
                ServerCertificateExpirationDate = ServerCertificateExpirationDate,
                ConnectionStatus = ConnectionStatus,
                ConnectionStatusRefreshMark = ConnectionStatusRefreshMark,
                NextClosingTime = NextClosingTime,
            };
        }

        /// <summary>
        /// Assign given object to this object
        /// </summary>
        public void AssignEntity(Controller controller)
        {
            // Going through the setters calls Changed only for properties whose value differs. A
            // null controller throws NullReferenceException at this first access.
            IDSystem = controller.IDSystem;
            ID = controller.ID;
            Name = controller.Name;
            Marking = controller.Marking;
            IPAddress = controller.IPAddress;
            Port = controller.Port;
            LastHeartbeat = controller.LastHeartbeat;
            UseCustomIP = controller.UseCustomIP;
            ServerCertificateThumbprint = controller.ServerCertificateThumbprint;
            ServerGenericCertificateThumbprint = controller.ServerGenericCertificateThumbprint;
            LastControllerCheck = controller.LastControllerCheck;
            // Copies the array reference, so both controllers share one buffer afterwards.
            CertificateCA = controller.CertificateCA;
            ServerCertificateExpirationDate = controller.ServerCertificateExpirationDate;
            ConnectionStatus = controller.ConnectionStatus;
            ConnectionStatusRefreshMark = controller.ConnectionStatusRefreshMark;
            NextClosingTime = controller.NextClosingTime;
        }

        /// <summary>
        /// Field-by-field equality; neither argument may be null.
        /// </summary>
        public static bool Compare(Controller item1, Controller item2)
        {
            // Compare returns at the first difference. Identity is tested first, so records of
            // different controllers fail after one or two checks.
            if (item1.IDSystem != item2.IDSystem)
                return false;
            if (item1.ID != item2.ID)
                return false;
            if (item1.Name != item2.Name)
                return false;
            if (item1.Marking != item2.Marking)
                return false;
            if (item1.IPAddress != item2.IPAddress)
                return false;
            if (item1.Port != item2.Port)
                return false;
            // Nullable comparison: two nulls count as equal, and null against any date does not.
            if (item1.LastHeartbeat != item2.LastHeartbeat)
                return false;
            if (item1.UseCustomIP != item2.UseCustomIP)
                return false;
            if (item1.ServerCertificateThumbprint != item2.ServerCertificateThumbprint)
                return false;
            if (item1.ServerGenericCertificateThumbprint != item2.ServerGenericCertificateThumbprint)
                return false;
            // DateTime fields are equal when their ticks match, whatever their Kind.
            if (item1.LastControllerCheck != item2.LastControllerCheck)
                return false;
            // Reference test: arrays with equal bytes in different instances make Compare return
            // false. A clone from CloneEntity still passes, because it holds the same array.
            if (item1.CertificateCA != item2.CertificateCA)
                return false;
            if (item1.ServerCertificateExpirationDate != item2.ServerCertificateExpirationDate)
                return false;
            if (item1.ConnectionStatus != item2.ConnectionStatus)
                return false;
            if (item1.ConnectionStatusRefreshMark != item2.ConnectionStatusRefreshMark)
                return false;
            if (item1.NextClosingTime != item2.NextClosingTime)
                return false;
            // Reached only when all sixteen values match.
            return true;
        }
    }
}
