/*
 * Holds one program user of a system: name, role, status, language, notes, and the IDs of the
 * employee and the C-Key tied to the user. The setters call Changed only when the value differs.
 * CloneEntity builds a separate User with the same values, including the system and record IDs.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.User;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Program user of a system, with the employee and C-Key that it is tied to.
    /// </summary>
    public class User : SystemIndexedEntity<int>
    {
        private string _name = "";
        private UserRole _role;
        private UserStatus _status;
        /// <summary>
        /// These are plain int references. Nothing here checks that the employee or C-Key exists,
        /// and both are 0 in a new User.
        /// </summary>
        private int _idEmployee;
        private int _idcKey;
        private string _language = "";
        private string _notes = "";

        public User() : base()
        {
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

        public UserRole Role
        {
            get { return _role; }
            set
            {
                if (_role == value)
                    return;
                _role = value;
                Changed(nameof(Role));
            }
        }

        public UserStatus Status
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

        public int IDEmployee
        {
            get { return _idEmployee; }
            set
            {
                if (_idEmployee == value)
                    return;
                _idEmployee = value;
                Changed(nameof(IDEmployee));
            }
        }

        public int IDCKey
        {
            get { return _idcKey; }
            set
            {
                if (_idcKey == value)
                    return;
                _idcKey = value;
                Changed(nameof(IDCKey));
            }
        }

        public string Language
        {
            get { return _language; }
            set
            {
                if (_language == value)
                    return;
                _language = value;
                Changed(nameof(Language));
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
        /// A copy of this user.
        /// </summary>
        public User CloneEntity()
        {
            // The initializer runs each setter on the new object, so the copy calls Changed for
            // every non-default value. All of User's own properties are value types or immutable
            // strings, so editing the copy never alters this user. The copy keeps IDSystem and ID,
            // so it stands for the same system and record rather than a new one.
            return new User
            {
                IDSystem = this.IDSystem,
                ID = this.ID,
                Name = this.Name,
                Role = this.Role,
                Status = this.Status,
                IDEmployee = this.IDEmployee,
                IDCKey = this.IDCKey,
                Language = this.Language,
                Notes = this.Notes
            };
        }
    }
}
