/*
 * Builds Person objects from database rows, reading each column at a position looked up once by
 * GenerateFieldIndexes. Read and ReadOld share these positions. ReadOld fills the columns common
 * to both table layouts, and Read calls it first and then adds IDSystem, Title, Suffix, KeyMarking
 * and Photo. The four date columns are read as objects, so an empty date becomes null instead of
 * an exception. Every position starts at -1, and IsInitialized checks only IDSystem to decide
 * whether the lookup has already run.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using System;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a person result set so rows can be read by index.
    /// </summary>
    public class PersonFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each field holds the position of the column with the same name. A value of -1 means the
        /// position has not been looked up yet.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDUser = -1;
        public int Type = -1;
        public int Title = -1;
        public int FirstName = -1;
        public int MiddleName = -1;
        public int LastName = -1;
        public int Suffix = -1;
        public int Number = -1;
        public int Status = -1;
        public int Phone = -1;
        public int Email = -1;
        public int WorkFax = -1;
        public int Organization = -1;
        public int WorkPlace = -1;
        public int Profession = -1;
        public int Department = -1;
        public int Office = -1;
        public int KeyMarking = -1;
        public int Notes = -1;
        public int CreationDateTime = -1;
        public int EmployeeValidDateTime = -1;
        public int VisitorInDateTime = -1;
        public int VisitorOutDateTime = -1;
        public int AddressStreet = -1;
        public int AddressZipCode = -1;
        public int AddressCity = -1;
        public int AddressState = -1;
        public int AddressCountry = -1;
        public int Photo = -1;

        public PersonFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is checked, because GenerateFieldIndexes sets all 31 positions in
                // one call.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// This looks up all 31 columns, including the five that only Read uses, so that one
        /// indexer can serve both Read and ReadOld for a result set with this layout.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDUser = rows.GetFieldIndex("IDUser");
            this.Type = rows.GetFieldIndex("Type");
            this.Title = rows.GetFieldIndex("Title");
            this.FirstName = rows.GetFieldIndex("FirstName");
            this.MiddleName = rows.GetFieldIndex("MiddleName");
            this.LastName = rows.GetFieldIndex("LastName");
            this.Suffix = rows.GetFieldIndex("Suffix");
            this.Number = rows.GetFieldIndex("Number");
            this.Status = rows.GetFieldIndex("Status");
            this.Phone = rows.GetFieldIndex("Phone");
            this.Email = rows.GetFieldIndex("Email");
            this.WorkFax = rows.GetFieldIndex("WorkFax");
            this.Organization = rows.GetFieldIndex("Organization");
            this.WorkPlace = rows.GetFieldIndex("WorkPlace");
            this.Profession = rows.GetFieldIndex("Profession");
            this.Department = rows.GetFieldIndex("Department");
            this.Office = rows.GetFieldIndex("Office");
            this.KeyMarking = rows.GetFieldIndex("KeyMarking");
            this.Notes = rows.GetFieldIndex("Notes");
            this.CreationDateTime = rows.GetFieldIndex("CreationDateTime");
            this.EmployeeValidDateTime = rows.GetFieldIndex("EmployeeValidDateTime");
            this.VisitorInDateTime = rows.GetFieldIndex("VisitorInDateTime");
            this.VisitorOutDateTime = rows.GetFieldIndex("VisitorOutDateTime");
            this.AddressStreet = rows.GetFieldIndex("AddressStreet");
            this.AddressZipCode = rows.GetFieldIndex("AddressZipCode");
            this.AddressCity = rows.GetFieldIndex("AddressCity");
            this.AddressState = rows.GetFieldIndex("AddressState");
            this.AddressCountry = rows.GetFieldIndex("AddressCountry");
            this.Photo = rows.GetFieldIndex("Photo");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public Person Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                // The shared columns come from ReadOld first. A column present in both layouts
                // therefore belongs in ReadOld, and only the columns of the newer layout are set
                // here.
                Person result = ReadOld(rows);
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.Title = rows.GetString(this.Title);
                result.Suffix = rows.GetString(this.Suffix);
                result.KeyMarking = rows.GetString(this.KeyMarking);
                // Photo always gets a new PersonPhoto, so it is set even when the column holds no
                // bytes; only the inner Photo reflects what the row contains.
                result.Photo = new PersonPhoto() { Photo = rows.GetBytes(this.Photo) };

                return result;
            }
        }

        /// <summary>
        /// Reads a person in the layout from before the persons belonged to a system, which has no
        /// system, title, suffix, key marking or photo columns.
        /// </summary>
        public Person ReadOld(IDatabaseRows rows)
        {
            // This scope covers callers that use ReadOld directly. When ReadOld is reached through
            // Read, it nests inside Read's scope.
            using (new ValidationsIgnorer())
            {
                Person result = new Person();
                result.ID = rows.GetInteger(this.ID);
                result.IDUser = rows.GetInteger(this.IDUser);
                // The type and status bytes are cast without a range check, so an unknown stored
                // value still gives an enum value.
                result.Type = (PersonType)rows.GetByte(this.Type);
                result.FirstName = rows.GetString(this.FirstName);
                result.MiddleName = rows.GetString(this.MiddleName);
                result.LastName = rows.GetString(this.LastName);
                result.Number = rows.GetString(this.Number);
                result.Status = (PersonStatus)rows.GetByte(this.Status);
                result.Phone = rows.GetString(this.Phone);
                result.Email = rows.GetString(this.Email);
                result.WorkFax = rows.GetString(this.WorkFax);
                result.Organization = rows.GetString(this.Organization);
                result.WorkPlace = rows.GetString(this.WorkPlace);
                result.Profession = rows.GetString(this.Profession);
                result.Department = rows.GetString(this.Department);
                result.Office = rows.GetString(this.Office);
                result.Notes = rows.GetString(this.Notes);
                // The "as DateTime?" conversion gives null for DBNull and for any value that is
                // not a DateTime. For example, a visitor with no recorded out time comes back with
                // VisitorOutDateTime null rather than causing an exception.
                result.CreationDateTime = rows.GetObject(this.CreationDateTime) as DateTime?;
                result.EmployeeValidDateTime = rows.GetObject(this.EmployeeValidDateTime) as DateTime?;
                result.VisitorInDateTime = rows.GetObject(this.VisitorInDateTime) as DateTime?;
                result.VisitorOutDateTime = rows.GetObject(this.VisitorOutDateTime) as DateTime?;
                result.AddressStreet = rows.GetString(this.AddressStreet);
                result.AddressZipCode = rows.GetString(this.AddressZipCode);
                result.AddressCity = rows.GetString(this.AddressCity);
                result.AddressState = rows.GetString(this.AddressState);
                result.AddressCountry = rows.GetString(this.AddressCountry);

                return result;
            }
        }
    }
}
