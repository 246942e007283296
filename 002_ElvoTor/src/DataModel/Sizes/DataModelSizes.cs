/*
 * Groups maximum text lengths as compile-time constants, one nested class per kind of record, read
 * as for example DataModelSizes.Persons.Email, which is 250. Because C# copies const values into
 * the code that uses them, changing a value here takes effect in another assembly only after that
 * assembly is rebuilt.
 */
namespace ElvoTor.DataModel.Sizes
{
    /// <summary>
    /// Maximum lengths of the text fields, as the database columns hold them.
    /// </summary>
    public static class DataModelSizes
    {
        public static class Persons
        {
            /// <summary>
            /// Most names, numbers and codes share a limit of 50 characters, while notes, email and
            /// street address get 250.
            /// </summary>
            public const int Number = 50;
            public const int Title = 50;
            public const int FirstName = 50;
            public const int MiddleName = 50;
            public const int LastName = 50;
            public const int Suffix = 50;
            public const int Phone = 50;
            public const int WorkFax = 50;
            public const int Email = 250;
            public const int Organization = 50;
            public const int WorkPlace = 50;
            public const int Profession = 50;
            public const int Department = 50;
            public const int Office = 50;
            public const int AddressStreet = 250;
            public const int AddressCity = 50;
            /// <summary>
            /// Zip codes are the one shorter field at 20 characters, both here and in CompanyData.
            /// </summary>
            public const int AddressZipCode = 20;
            public const int AddressState = 50;
            public const int AddressCountry = 50;
            public const int Notes = 250;
        }

        public static class Cylinders
        {
            public const int Name = 50;
            public const int SecondName = 50;
            public const int Marking = 50;
            public const int AltMarking = 50;
            public const int ArticleNumber = 50;
            public const int Color = 50;
        }

        public static class CylinderGroups
        {
            public const int Name = 50;
            public const int Notes = 250;
        }

        public static class CKeys
        {
            public const int Name = 50;
            public const int Notes = 250;
        }

        public static class ElectronicKeys
        {
            public const int Name = 50;
            public const int Marking = 50;
        }

        public static class MechanicalKeys
        {
            public const int Name = 50;
            public const int Marking = 50;
            public const int AltMarking = 50;
            public const int Notes = 250;
        }

        public static class KeyLines
        {
            public const int Name = 50;
            public const int Marking = 50;
            public const int AltMarking = 50;
            public const int Notes = 250;
        }

        public static class KeyGroups
        {
            public const int Name = 50;
        }

        public static class RemotePDs
        {
            public const int Name = 50;
            public const int Marking = 50;
            public const int Hostname = 250;
            /// <summary>
            /// Seventeen characters is exactly six two-digit hex pairs joined by five separators,
            /// so a MAC address written with separators fits with no room to spare.
            /// </summary>
            public const int MACAddress = 17;
        }

        public static class Controllers
        {
            public const int Name = 50;
            public const int Marking = 50;
            /// <summary>
            /// Fifteen characters hold the longest dotted IPv4 form, four three-digit groups plus
            /// three dots; an IPv6 address in text form would not fit.
            /// </summary>
            public const int IPAddress = 15;
            /// <summary>
            /// Five characters cover the largest TCP or UDP port number, 65535, written as text.
            /// </summary>
            public const int Port = 5;
        }

        public static class CompanyData
        {
            public const int Name = 250;
            public const int Address = 250;
            public const int ZipCode = 20;
            public const int City = 50;
            public const int Province = 50;
            public const int Country = 50;
            public const int Phone = 50;
            public const int Email = 250;
        }

        public static class Configuration
        {
            public const int Category = 50;
            public const int SerialNumber = 50;
            public const int ProductVersion = 50;
            /// <summary>
            /// The same five-character bound as Controllers.Port.
            /// </summary>
            public const int Port = 5;
        }

        public static class ImportExport
        {
            public const int SupportCodeHalf = 4;
        }
    }
}
