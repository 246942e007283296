/*
 * Holds the record of one locking system: number, project, notes and customer text, a long
 * version, encryption and type enums, two flags, the controller address and a branding code. It
 * derives from IndexedEntity, so ID identifies the system itself. Strings start empty rather than
 * null, enums and numbers start at their zero value, and each setter calls Changed only when the
 * new value differs from the stored one.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Systems;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Locking system: its number, project, customer and settings.
    /// </summary>
    public class SystemData : IndexedEntity<int>
    {
        /// <summary>
        /// A new instance returns an empty string from every text property; a null appears only if
        /// a caller assigns one.
        /// </summary>
        private string _systemNumber = "";
        private string _project = "";
        /// <summary>
        /// Version is a long, unlike the int IDs and counters, and nothing in this class increments
        /// it.
        /// </summary>
        private long _version;
        private string _notes = "";
        private string _customerName = "";
        private string _customerAddress = "";
        private string _customerCity = "";
        private string _customerZipCode = "";
        private string _customerCountry = "";
        private string _customerPhone = "";
        private string _customerEmail = "";
        /// <summary>
        /// Enum fields start at their zero value, which C# does not require to be a named member.
        /// </summary>
        private SystemEncryptionMode _encryptionMode;
        private SystemType _type;
        private bool _dstEnabled;
        private bool _enableApproverCKey;
        /// <summary>
        /// The controller address is free text; nothing here checks its format or its length
        /// against DataModelSizes.Controllers.IPAddress.
        /// </summary>
        private string _controllerIP = "";
        private int _brandingCode;

        public SystemData() : base()
        {
        }

        public string SystemNumber
        {
            get { return _systemNumber; }
            set
            {
                // String == compares content, so assigning an equal but separate string calls no
                // Changed.
                if (_systemNumber == value)
                    return;
                _systemNumber = value;
                Changed(nameof(SystemNumber));
            }
        }

        public string Project
        {
            get { return _project; }
            set
            {
                if (_project == value)
                    return;
                _project = value;
                Changed(nameof(Project));
            }
        }

        public long Version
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

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes == value)
                    return;
                _notes = value;
                Changed(nameof(Notes));
            }
        }

        /// <summary>
        /// The customer fields are independent strings with no shared validation, and an empty one
        /// is a legal value.
        /// </summary>
        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                if (_customerName == value)
                    return;
                _customerName = value;
                Changed(nameof(CustomerName));
            }
        }

        public string CustomerAddress
        {
            get { return _customerAddress; }
            set
            {
                if (_customerAddress == value)
                    return;
                _customerAddress = value;
                Changed(nameof(CustomerAddress));
            }
        }

        public string CustomerCity
        {
            get { return _customerCity; }
            set
            {
                if (_customerCity == value)
                    return;
                _customerCity = value;
                Changed(nameof(CustomerCity));
            }
        }

        public string CustomerZipCode
        {
            get { return _customerZipCode; }
            set
            {
                if (_customerZipCode == value)
                    return;
                _customerZipCode = value;
                Changed(nameof(CustomerZipCode));
            }
        }

        public string CustomerCountry
        {
            get { return _customerCountry; }
            set
            {
                if (_customerCountry == value)
                    return;
                _customerCountry = value;
                Changed(nameof(CustomerCountry));
            }
        }

        public string CustomerPhone
        {
            get { return _customerPhone; }
            set
            {
                if (_customerPhone == value)
                    return;
                _customerPhone = value;
                Changed(nameof(CustomerPhone));
            }
        }

        public string CustomerEmail
        {
            get { return _customerEmail; }
            set
            {
                if (_customerEmail == value)
                    return;
                _customerEmail = value;
                Changed(nameof(CustomerEmail));
            }
        }

        /// <summary>
        /// Changing EncryptionMode or Type here only stores the value and reports it; nothing in
        /// this class acts on it.
        /// </summary>
        public SystemEncryptionMode EncryptionMode
        {
            get { return _encryptionMode; }
            set
            {
                if (_encryptionMode == value)
                    return;
                _encryptionMode = value;
                Changed(nameof(EncryptionMode));
            }
        }

        public SystemType Type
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

        public bool DSTEnabled
        {
            get { return _dstEnabled; }
            set
            {
                if (_dstEnabled == value)
                    return;
                _dstEnabled = value;
                Changed(nameof(DSTEnabled));
            }
        }

        public bool EnableApproverCKey
        {
            get { return _enableApproverCKey; }
            set
            {
                if (_enableApproverCKey == value)
                    return;
                _enableApproverCKey = value;
                Changed(nameof(EnableApproverCKey));
            }
        }

        public string ControllerIP
        {
            get { return _controllerIP; }
            set
            {
                if (_controllerIP == value)
                    return;
                _controllerIP = value;
                Changed(nameof(ControllerIP));
            }
        }

        /// <summary>
        /// AA code whose logo the system shows; 0 when the system has none of its own.
        /// </summary>
        public int BrandingCode
        {
            get { return _brandingCode; }
            set
            {
                if (_brandingCode == value)
                    return;
                _brandingCode = value;
                Changed(nameof(BrandingCode));
            }
        }
    }
}
