/*
 * Holds one person as flat, XML-friendly values for a backup, and turns it back into a Person.
 * GetData copies a Person in: enum fields become bytes and nullable dates become fixed-format
 * strings. SaveData reverses this, localizes the title and passes the new Person to
 * PersonsTransceiver. SaveDemoData does the same but skips Suffix and Photo, and also registers
 * the person with PersonsService. The date strings written by GetData must survive unchanged,
 * because the save methods parse them with the same exact pattern.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.DataModel;
using System;
using System.Globalization;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionPerson : MBDataPart
    {
        public int IDSystem { get; set; }
        public int ID { get; set; }
        public byte Type { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }
        public string Number { get; set; }
        public byte Status { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string WorkFax { get; set; }
        public string Organization { get; set; }
        public string WorkPlace { get; set; }
        public string Profession { get; set; }
        public string Office { get; set; }
        public string Notes { get; set; }
        public string CreationDateTime { get; set; }
        public string EmployeeValidDateTime { get; set; }
        public int IDUser { get; set; }
        public string VisitorInDateTime { get; set; }
        public string VisitorOutDateTime { get; set; }
        public string AddressStreet { get; set; }
        public string AddressCity { get; set; }
        public string AddressZipCode { get; set; }
        public string AddressState { get; set; }
        public string AddressCountry { get; set; }
        /// <summary>
        /// Raw photo bytes. XmlSerializer writes a byte array as base64 text, and a null array
        /// stays null when no photo was copied.
        /// </summary>
        public byte[] Photo { get; set; }

        /// <summary>
        /// Text fields start empty rather than null, but WorkPlace and Photo are not set here and
        /// stay null.
        /// </summary>
        public MBSectionPerson()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.Type = 0;
            this.Title = "";
            this.FirstName = "";
            this.MiddleName = "";
            this.LastName = "";
            this.Suffix = "";
            this.Number = "";
            this.Status = 0;
            this.Phone = "";
            this.Email = "";
            this.WorkFax = "";
            this.Organization = "";
            this.Profession = "";
            this.Office = "";
            this.Notes = "";
            this.CreationDateTime = "";
            this.EmployeeValidDateTime = "";
            this.IDUser = 0;
            this.VisitorInDateTime = "";
            this.VisitorOutDateTime = "";
            this.AddressStreet = "";
            this.AddressCity = "";
            this.AddressZipCode = "";
            this.AddressState = "";
            this.AddressCountry = "";
        }

        public void GetData(MBContext context, Person person)
        {
            this.IDSystem = person.IDSystem;
            this.ID = person.ID;
            this.IDUser = person.IDUser;
            // Type and Status are stored as single bytes. The save methods cast them back to the
            // PersonType and PersonStatus enums.
            this.Type = (byte)person.Type;
            this.Title = person.Title;
            this.FirstName = person.FirstName;
            this.MiddleName = person.MiddleName;
            this.LastName = person.LastName;
            this.Suffix = person.Suffix;
            this.Number = person.Number;
            this.Status = (byte)person.Status;
            this.Phone = person.Phone;
            this.Email = person.Email;
            this.WorkFax = person.WorkFax;
            this.Organization = person.Organization;
            this.WorkPlace = person.WorkPlace;
            this.Profession = person.Profession;
            this.Office = person.Office;
            this.Notes = person.Notes;
            // The null-conditional yields a null Photo when the person has no PersonPhoto.
            this.Photo = person.Photo?.Photo;
            // Each date uses the pattern dd-MM-yyyyTHH:mm:ss with a literal T. For example, 5
            // March 2021 14:07:09 becomes "05-03-2021T14:07:09", and a missing date becomes
            // "01-01-0001T00:00:00" from DateTime.MinValue.
            if (person.CreationDateTime != null)
                this.CreationDateTime = person.CreationDateTime.Value.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            else
                this.CreationDateTime = DateTime.MinValue.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            if (person.EmployeeValidDateTime != null)
                this.EmployeeValidDateTime = person.EmployeeValidDateTime.Value.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            else
                this.EmployeeValidDateTime = DateTime.MinValue.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            this.IDUser = person.IDUser;
            if (person.VisitorInDateTime != null)
                this.VisitorInDateTime = person.VisitorInDateTime.Value.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            else
                this.VisitorInDateTime = DateTime.MinValue.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            if (person.VisitorOutDateTime != null)
                this.VisitorOutDateTime = person.VisitorOutDateTime.Value.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            else
                this.VisitorOutDateTime = DateTime.MinValue.ToString("dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture);
            this.AddressStreet = person.AddressStreet;
            this.AddressCity = person.AddressCity;
            this.AddressZipCode = person.AddressZipCode;
            this.AddressState = person.AddressState;
            this.AddressCountry = person.AddressCountry;
        }

        /// <summary>
        /// The passed idSystem replaces the stored IDSystem, so the person is created in the target
        /// system. ParseExact throws FormatException for any date string that does not match the
        /// pattern, including the empty default. A date that was null at backup time comes back as
        /// DateTime.MinValue, not null.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            // A missing photo is stored as an empty byte array, not null.
            Person person = new Person
            {
                IDSystem = idSystem,
                ID = this.ID,
                IDUser = IDUser,
                Type = (ElvoTor.DataModel.SubModel.Person.PersonType)this.Type,
                Title = LocalizeTitle(this.Title),
                FirstName = this.FirstName,
                MiddleName = this.MiddleName,
                LastName = this.LastName,
                Suffix = this.Suffix,
                Number = this.Number,
                Status = (ElvoTor.DataModel.SubModel.Person.PersonStatus)this.Status,
                Phone = this.Phone,
                Email = this.Email,
                WorkFax = this.WorkFax,
                Organization = this.Organization,
                WorkPlace = this.WorkPlace,
                Profession = this.Profession,
                Office = this.Office,
                Notes = this.Notes,
                CreationDateTime = DateTime.ParseExact(this.CreationDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                EmployeeValidDateTime = DateTime.ParseExact(this.EmployeeValidDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                VisitorInDateTime = DateTime.ParseExact(this.VisitorInDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                VisitorOutDateTime = DateTime.ParseExact(this.VisitorOutDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                AddressStreet = this.AddressStreet,
                AddressZipCode = this.AddressZipCode,
                AddressCity = this.AddressCity,
                AddressState = this.AddressState,
                AddressCountry = this.AddressCountry,
                Photo = new PersonPhoto() { Photo = this.Photo ?? new byte[] { } },
            };
            PersonsTransceiver.CreatePerson(person);
        }

        /// <summary>
        /// Differs from SaveData: Suffix and Photo are not copied, and the same Person object is
        /// passed to two creators.
        /// </summary>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            Person person = new Person
            {
                IDSystem = idSystem,
                ID = this.ID,
                IDUser = IDUser,
                Type = (ElvoTor.DataModel.SubModel.Person.PersonType)this.Type,
                Title = LocalizeTitle(this.Title),
                FirstName = this.FirstName,
                MiddleName = this.MiddleName,
                LastName = this.LastName,
                Number = this.Number,
                Status = (ElvoTor.DataModel.SubModel.Person.PersonStatus)this.Status,
                Phone = this.Phone,
                Email = this.Email,
                WorkFax = this.WorkFax,
                Organization = this.Organization,
                WorkPlace = this.WorkPlace,
                Profession = this.Profession,
                Office = this.Office,
                Notes = this.Notes,
                CreationDateTime = DateTime.ParseExact(this.CreationDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                EmployeeValidDateTime = DateTime.ParseExact(this.EmployeeValidDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                VisitorInDateTime = DateTime.ParseExact(this.VisitorInDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                VisitorOutDateTime = DateTime.ParseExact(this.VisitorOutDateTime, "dd-MM-yyyyTHH:mm:ss", CultureInfo.InvariantCulture),
                AddressStreet = this.AddressStreet,
                AddressZipCode = this.AddressZipCode,
                AddressCity = this.AddressCity,
                AddressState = this.AddressState,
                AddressCountry = this.AddressCountry,
            };
            PersonsTransceiver.CreatePerson(person);
            // PersonsService receives the very instance already given to PersonsTransceiver,
            // including any changes that call made to it.
            PersonsService.CreatePerson(person);
        }

        /// <summary>
        /// Maps a stored numeric title code to the text of the current language; 0 and unknown
        /// codes give an empty string, and a title that is not a number is kept as it is.
        /// </summary>
        string LocalizeTitle(string title)
        {
            // The language manager is fetched from the service locator on every call, so the text
            // follows the current language at save time.
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            string localizedTitle = title;
            int titleParsed;
            // Title text that is not a whole number, such as an already localized word, is kept.
            if (int.TryParse(title, out titleParsed))
            {
                // TryParse accepts surrounding whitespace and a sign, so " 2" maps to the
                // Person_Title_Mrs text, and "7" or "-1" fall to the empty default. A null title
                // fails TryParse and is returned as null.
                switch (titleParsed)
                {
                    case 0:
                        localizedTitle = "";
                        break;
                    case 1:
                        localizedTitle = languageManager["Person_Title_Mr"];
                        break;
                    case 2:
                        localizedTitle = languageManager["Person_Title_Mrs"];
                        break;
                    case 3:
                        localizedTitle = languageManager["Person_Title_Miss"];
                        break;
                    case 4:
                        localizedTitle = languageManager["Person_Title_Ms"];
                        break;
                    case 5:
                        localizedTitle = languageManager["Person_Title_Dr"];
                        break;
                    default:
                        localizedTitle = "";
                        break;
                }
            }
            // For text that is not a number, such as "Dr.", this is the input unchanged.
            return localizedTitle;
        }
    }
}
