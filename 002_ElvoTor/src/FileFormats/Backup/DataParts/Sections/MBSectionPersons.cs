namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    using ElvoTor.DataModel;
    using Base;
    using ElvoTor.Utils;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Xml.Serialization;

    /// <summary>
    /// <see cref="MBSectionPersons">Persons</see> in MB-XML.
    /// </summary>
    [XmlRoot("Persons")]
    public class MBSectionPersons : MBDataPart
    {
        #region Fields

        /// <summary>The <see cref="Persons"/>.</summary>
        private List<MBSectionPerson> persons;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBSectionPersons"/> class.
        /// </summary>
        public MBSectionPersons()
        {
            // Starts empty so that a file with no Person elements gives an empty list instead of
            // null.
            Persons = new List<MBSectionPerson>();
        }
        #endregion Constructors

        #region Properties

        #region Persons

        /// <summary>
        /// Each person becomes its own repeated Person element directly under Persons, with no
        /// wrapping list element.
        /// </summary>
        [XmlElement("Person")]
        public List<MBSectionPerson> Persons
        {
            get { return persons; }
            set { persons = value; }
        }
        #endregion Persons
        #endregion Properties

        #region Methods

        #region GetData()

        /// <summary>
        /// Gets the persons for the given system.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void GetData(MBContext context, int idSystem)
        {
            var persons = PersonsTransceiver.GetPersonsBySystem(idSystem);
            int personCount = persons.Count;
            for (int iPerson = 0; iPerson < personCount; iPerson++)
            {
                var person = persons[iPerson];
                var mbPerson = new MBSectionPerson();
                mbPerson.GetData(context, person);
                // The photo is set to an empty array after GetData, so exported person records
                // never carry image bytes; on import, photos come only from the separate
                // collection given to SaveData.
                mbPerson.Photo = new byte[] { };
                Persons.Add(mbPerson);
            }
        }
        #endregion GetData()

        #region SaveData()

        /// <summary>
        /// Saves the data of the persons.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void SaveData(MBContext context, int idSystem, ObservableCollection<PersonPhoto> personPhotos, string systemNumber)
        {
            // With no photo collection given, the empty list makes every lookup below return null,
            // so no person receives a photo.
            var personPhotosProSystem = new List<PersonPhoto>();
            if (personPhotos != null)
            {
                // Only photos whose MKS equals this system's number are kept, so a person id from
                // another system cannot pick up the wrong photo.
                personPhotosProSystem = new List<PersonPhoto>(personPhotos).FindAll(personPhoto => personPhoto.MKS == systemNumber);
            }

            // Save the persons
            int personCount = Persons.Count;
            for (int iPerson = 0; iPerson < personCount; iPerson++)
            {
                MBSectionPerson mbPerson = Persons[iPerson];
                // The photo is matched by person id; if several match, Find returns the first, and
                // with no match the person keeps the Photo value read from the file.
                PersonPhoto personPhotoToImport = personPhotosProSystem.Find(personPhoto => personPhoto.ID == mbPerson.ID);
                if (personPhotoToImport != null)
                {
                    mbPerson.Photo = personPhotoToImport.Photo;
                }

                // The photo has to be set before saving, or the person is stored without it.
                mbPerson.SaveData(context, idSystem);
            }
        }
        #endregion SaveData()

        #region SaveDemoData()

        /// <summary>
        /// Saves the demo data of the persons.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // To not overwrite the demo data
            PersonsService.DataLoaded = true;

            // Save the persons
            int personCount = Persons.Count;
            for (int iPerson = 0; iPerson < personCount; iPerson++)
            {
                Persons[iPerson].SaveDemoData(context, idSystem);
            }
        }
        #endregion SaveDemoData()
        #endregion Methods
    }
}
