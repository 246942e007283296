/*
 * Holds one employee or visitor: type and status, name parts, contact and address texts, key
 * marking, notes, photo, owning user and four optional dates. Every setter returns early on an
 * equal value and otherwise stores the field and calls Changed with the property name. CloneEntity
 * makes a new Person and fills it with AssignEntity, which copies every property through those
 * setters, so a copy and an in-place update take the same path and report each property that
 * actually changed.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Person;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Employee or visitor of a system, who can hold keys.
    /// </summary>
    public class Person : SystemIndexedEntity<int>
    {
        private PersonType _type;
        private PersonStatus _status;
        /// <summary>
        /// All twenty-one string fields start as an empty string, so a new person reads no nulls;
        /// null can still be assigned and then compares unequal to an empty string.
        /// </summary>
        private string _number = "";
        private string _title = "";
        private string _firstName = "";
        private string _middleName = "";
        private string _lastName = "";
        private string _suffix = "";
        private string _phone = "";
        private string _workFax = "";
        private string _email = "";
        private string _organization = "";
        private string _workPlace = "";
        private string _profession = "";
        private string _department = "";
        private string _office = "";
        private string _addressStreet = "";
        private string _addressCity = "";
        private string _addressZipCode = "";
        private string _addressState = "";
        private string _addressCountry = "";
        private string _keyMarking = "";
        private string _notes = "";
        /// <summary>
        /// Starts null; no photo object is made until one is assigned.
        /// </summary>
        private PersonPhoto _photo;
        private int _idUser;
        /// <summary>
        /// The four dates are nullable, so null means not set, unlike the DateTime fields of
        /// HandOut and Job, which start as MinValue.
        /// </summary>
        private DateTime? _creationDateTime;
        private DateTime? _employeeValidDateTime;
        private DateTime? _visitorInDateTime;
        private DateTime? _visitorOutDateTime;

        public Person() : base()
        {
        }

        public PersonType Type
        {
            get { return _type; }
            set
            {
                // Type and Status are enums that start at their 0 value; changing Type resets none
                // of the employee or visitor dates.
                if (_type == value)
                    return;
                _type = value;
                Changed(nameof(Type));
            }
        }

        public PersonStatus Status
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

        public string Number
        {
            get { return _number; }
            set
            {
                // Number is a string, so leading zeros or letters are kept as given; no uniqueness
                // is checked here.
                if (_number == value)
                    return;
                _number = value;
                Changed(nameof(Number));
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                    return;
                _title = value;
                Changed(nameof(Title));
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName == value)
                    return;
                _firstName = value;
                Changed(nameof(FirstName));
            }
        }

        public string MiddleName
        {
            get { return _middleName; }
            set
            {
                if (_middleName == value)
                    return;
                _middleName = value;
                Changed(nameof(MiddleName));
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName == value)
                    return;
                _lastName = value;
                Changed(nameof(LastName));
            }
        }

        public string Suffix
        {
            get { return _suffix; }
            set
            {
                if (_suffix == value)
                    return;
                _suffix = value;
                Changed(nameof(Suffix));
            }
        }

        public string Phone
        {
            get { return _phone; }
            set
            {
                if (_phone == value)
                    return;
                _phone = value;
                Changed(nameof(Phone));
            }
        }

        public string WorkFax
        {
            get { return _workFax; }
            set
            {
                if (_workFax == value)
                    return;
                _workFax = value;
                Changed(nameof(WorkFax));
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (_email == value)
                    return;
                _email = value;
                Changed(nameof(Email));
            }
        }

        public string Organization
        {
            get { return _organization; }
            set
            {
                if (_organization == value)
                    return;
                _organization = value;
                Changed(nameof(Organization));
            }
        }

        public string WorkPlace
        {
            get { return _workPlace; }
            set
            {
                if (_workPlace == value)
                    return;
                _workPlace = value;
                Changed(nameof(WorkPlace));
            }
        }

        public string Profession
        {
            get { return _profession; }
            set
            {
                if (_profession == value)
                    return;
                _profession = value;
                Changed(nameof(Profession));
            }
        }

        public string Department
        {
            get { return _department; }
            set
            {
                if (_department == value)
                    return;
                _department = value;
                Changed(nameof(Department));
            }
        }

        public string Office
        {
            get { return _office; }
            set
            {
                if (_office == value)
                    return;
                _office = value;
                Changed(nameof(Office));
            }
        }

        public string AddressStreet
        {
            get { return _addressStreet; }
            set
            {
                if (_addressStreet == value)
                    return;
                _addressStreet = value;
                Changed(nameof(AddressStreet));
            }
        }

        public string AddressCity
        {
            get { return _addressCity; }
            set
            {
                if (_addressCity == value)
                    return;
                _addressCity = value;
                Changed(nameof(AddressCity));
            }
        }

        public string AddressZipCode
        {
            get { return _addressZipCode; }
            set
            {
                if (_addressZipCode == value)
                    return;
                _addressZipCode = value;
                Changed(nameof(AddressZipCode));
            }
        }

        public string AddressState
        {
            get { return _addressState; }
            set
            {
                if (_addressState == value)
                    return;
                _addressState = value;
                Changed(nameof(AddressState));
            }
        }

        public string AddressCountry
        {
            get { return _addressCountry; }
            set
            {
                if (_addressCountry == value)
                    return;
                _addressCountry = value;
                Changed(nameof(AddressCountry));
            }
        }

        public string KeyMarking
        {
            get { return _keyMarking; }
            set
            {
                // Stored as free text like the name fields; this class neither checks nor formats
                // it.
                if (_keyMarking == value)
                    return;
                _keyMarking = value;
                Changed(nameof(KeyMarking));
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

        public PersonPhoto Photo
        {
            get { return _photo; }
            set
            {
                // The early return uses the == of PersonPhoto, which is reference equality unless
                // that type overloads it.
                if (_photo == value)
                    return;
                _photo = value;
                Changed(nameof(Photo));
            }
        }

        public int IDUser
        {
            get { return _idUser; }
            set
            {
                // A plain id; 0 is accepted like any other value.
                if (_idUser == value)
                    return;
                _idUser = value;
                Changed(nameof(IDUser));
            }
        }

        public DateTime? CreationDateTime
        {
            get { return _creationDateTime; }
            set
            {
                // For DateTime? the == operator treats two nulls as equal and a null and a value
                // as different, so clearing an already empty date calls nothing, while setting or
                // clearing a value calls Changed.
                if (_creationDateTime == value)
                    return;
                _creationDateTime = value;
                Changed(nameof(CreationDateTime));
            }
        }

        public DateTime? EmployeeValidDateTime
        {
            get { return _employeeValidDateTime; }
            set
            {
                // Stored whatever Type is, so a visitor may also hold this date; nothing here
                // clears the fields that belong to the other person type.
                if (_employeeValidDateTime == value)
                    return;
                _employeeValidDateTime = value;
                Changed(nameof(EmployeeValidDateTime));
            }
        }

        public DateTime? VisitorInDateTime
        {
            get { return _visitorInDateTime; }
            set
            {
                if (_visitorInDateTime == value)
                    return;
                _visitorInDateTime = value;
                Changed(nameof(VisitorInDateTime));
            }
        }

        public DateTime? VisitorOutDateTime
        {
            get { return _visitorOutDateTime; }
            set
            {
                // Not checked against VisitorInDateTime; the two dates are stored as given, in any
                // order.
                if (_visitorOutDateTime == value)
                    return;
                _visitorOutDateTime = value;
                Changed(nameof(VisitorOutDateTime));
            }
        }

        /// <summary>
        /// A copy of this person.
        /// </summary>
        public Person CloneEntity()
        {
            // The new person starts with default fields, so AssignEntity calls Changed on the copy
            // for every property whose value differs from those defaults.
            Person person = new Person();
            person.AssignEntity(this);
            // Returns the filled copy; the source person is only read, never changed.
            return person;
        }

        /// <summary>
        /// Assign given object to this object
        /// </summary>
        public void AssignEntity(Person person)
        {
            // IDSystem and ID come first, then the other properties in declaration order, each
            // through its setter, so values equal to the current ones are skipped and the rest
            // call Changed one by one. A null argument throws a NullReferenceException on this
            // first read, before any property changes.
            IDSystem = person.IDSystem;
            ID = person.ID;
            Type = person.Type;
            Status = person.Status;
            Number = person.Number;
            Title = person.Title;
            // The name parts are copied one by one; no combined name is kept here that would need
            // updating.
            FirstName = person.FirstName;
            MiddleName = person.MiddleName;
            LastName = person.LastName;
            Suffix = person.Suffix;
            Phone = person.Phone;
            WorkFax = person.WorkFax;
            Email = person.Email;
            Organization = person.Organization;
            WorkPlace = person.WorkPlace;
            Profession = person.Profession;
            Department = person.Department;
            Office = person.Office;
            AddressStreet = person.AddressStreet;
            AddressCity = person.AddressCity;
            AddressZipCode = person.AddressZipCode;
            AddressState = person.AddressState;
            AddressCountry = person.AddressCountry;
            KeyMarking = person.KeyMarking;
            Notes = person.Notes;
            // Copied by plain assignment; no new photo object is made here.
            Photo = person.Photo;
            IDUser = person.IDUser;
            CreationDateTime = person.CreationDateTime;
            EmployeeValidDateTime = person.EmployeeValidDateTime;
            VisitorInDateTime = person.VisitorInDateTime;
            VisitorOutDateTime = person.VisitorOutDateTime;
        }
    }
}
