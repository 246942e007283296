/*
 * Carries a system's backwards-storage document inside the backup as a type byte and a hexadecimal
 * string of its raw compressed bytes. GetData fetches the document through the service locator and
 * encodes it. SaveData decodes the hex text and writes the document straight back through the same
 * manager. LastDocumentType and LastData are blanked on export and never read on restore.
 */
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionBackwardsCompatibilityInformation : Base.MBDataPart
    {
        public int IDSystem { get; set; }

        public byte DocumentType { get; set; }
        public string Data { get; set; }

        public byte LastDocumentType { get; set; }
        public string LastData { get; set; }

        /*
         * Constructor
         */
        public MBSectionBackwardsCompatibilityInformation()
        {
            this.IDSystem = 0;
            this.DocumentType = 0;
            this.Data = "";
            this.LastDocumentType = 0;
            this.LastData = "";
        }

        /*
         * Method
         */
        public void GetData(MBContext context, int idSystem)
        {
            var service = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            var document = service.GetDocumentInDatabase(idSystem, null);

            this.IDSystem = document.IDSystem;
            this.DocumentType = (byte)document.DocumentType;
            // Hex encoding turns the binary blob into plain text that can sit inside the XML.
            this.Data = HexadecimalUtils.ByteArrayToHexadecimal(document.GetRawCompressedBackwardsStorageDocument());

            // The Last fields are always reset on export, so they carry no data in files written
            // by this method.
            this.LastDocumentType = 0;
            this.LastData = "";
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            var service = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            var type = (BackwardsStorageDocumentType)this.DocumentType;
            // Malformed hex text fails here, before anything is written to the database.
            var document = HexadecimalUtils.HexadecimalToByteArray(this.Data);
            // The decoded type and bytes are passed twice, once for each type/document pair of
            // parameters; the caller's idSystem is used instead of the stored IDSystem.
            service.CreateDocumentInDatabaseDirect(idSystem, type, document, type, document);
        }
    }
}
