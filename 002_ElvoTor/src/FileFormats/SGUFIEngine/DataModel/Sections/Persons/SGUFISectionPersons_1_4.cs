/*
 * Reads one person record in layout 1.4: two ids, then names, employment data, four dates, eight
 * phone strings, three electronic addresses, a work and a particular postal address, and finally a
 * photo. All forty-two values sit in the stream in one fixed order, with no field count or tags,
 * so the order of the assignments in Read is the layout itself. Strings and dates are kept as
 * ReadString and ReadDateTime return them; nothing is trimmed, parsed or checked here.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons
{
    /// <summary>
    /// Handles person sections tagged version 1.4.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Persons, 1, 4)]
    public class SGUFISectionPersons_1_4 : SGUFISectionBase
    {
        #region Public properties
        public Int32 IDPerson { get; set; }
        public Int32 IDSystem { get; set; }
        public String Name { get; set; }
        public String Surnames { get; set; }
        public String FormOfAddress { get; set; }
        public String PostName { get; set; }
        public String EmployeeNumber { get; set; }
        public Boolean Visitor { get; set; }
        public Int32 State { get; set; }
        public String Organization { get; set; }
        public String Department { get; set; }
        public String Office { get; set; }
        public String Profession { get; set; }
        public String WorkPlace { get; set; }
        public String WorkFax { get; set; }
        public String Notes { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime FinishDate { get; set; }
        public DateTime InDateTime { get; set; }
        public DateTime OutDateTime { get; set; }
        public String WorkPhone { get; set; }
        public String WorkPhone2 { get; set; }
        public String Extension { get; set; }
        public String ExtPhone { get; set; }
        public String Mobile { get; set; }
        public String ParticularPhone { get; set; }
        public String OrganizationPhone { get; set; }
        public String SystemPhone { get; set; }
        public String ElectronicAddress { get; set; }
        public String ElectronicAddress2 { get; set; }
        public String ElectronicAddress3 { get; set; }
        public String WorkStreet { get; set; }
        public String WorkPostalAddress { get; set; }
        public String WorkCity { get; set; }
        public String WorkState { get; set; }
        public String WorkCountry { get; set; }
        public String ParticularStreet { get; set; }
        public String ParticularPostalAddress { get; set; }
        public String ParticularCity { get; set; }
        public String ParticularState { get; set; }
        public String ParticularCountry { get; set; }
        /// <summary>
        /// Photo is always a new PersonPhoto wrapped around the image read from the stream, so the
        /// property itself is not null after Read, even if the image inside it is.
        /// </summary>
        public PersonPhoto Photo { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            IDPerson = reader.ReadInteger();
            IDSystem = reader.ReadInteger();
            Name = reader.ReadString();
            Surnames = reader.ReadString();
            FormOfAddress = reader.ReadString();
            PostName = reader.ReadString();
            EmployeeNumber = reader.ReadString();
            // Visitor and State sit between the employee number and the organization strings;
            // after the two ids, they are the only values that are neither strings nor dates.
            Visitor = reader.ReadBoolean();
            State = reader.ReadInteger();
            Organization = reader.ReadString();
            Department = reader.ReadString();
            Office = reader.ReadString();
            Profession = reader.ReadString();
            WorkPlace = reader.ReadString();
            WorkFax = reader.ReadString();
            Notes = reader.ReadString();
            // The four dates form a block in the order creation, finish, in and out, between the
            // notes and the phone numbers.
            CreationDate = reader.ReadDateTime();
            FinishDate = reader.ReadDateTime();
            InDateTime = reader.ReadDateTime();
            OutDateTime = reader.ReadDateTime();
            // Eight phone strings follow, and the three electronic addresses come after them,
            // before the work address.
            WorkPhone = reader.ReadString();
            WorkPhone2 = reader.ReadString();
            Extension = reader.ReadString();
            ExtPhone = reader.ReadString();
            Mobile = reader.ReadString();
            ParticularPhone = reader.ReadString();
            OrganizationPhone = reader.ReadString();
            SystemPhone = reader.ReadString();
            ElectronicAddress = reader.ReadString();
            ElectronicAddress2 = reader.ReadString();
            ElectronicAddress3 = reader.ReadString();
            // Each postal address is five strings: street, postal address, city, state and
            // country. The work address comes first and the particular address second.
            WorkStreet = reader.ReadString();
            WorkPostalAddress = reader.ReadString();
            WorkCity = reader.ReadString();
            WorkState = reader.ReadString();
            WorkCountry = reader.ReadString();
            ParticularStreet = reader.ReadString();
            ParticularPostalAddress = reader.ReadString();
            ParticularCity = reader.ReadString();
            ParticularState = reader.ReadString();
            ParticularCountry = reader.ReadString();
            // The image is the last value of the record, so the next record starts right after
            // whatever ReadImage consumes.
            Photo = new PersonPhoto() { Photo = reader.ReadImage() };
        }
    }
}
