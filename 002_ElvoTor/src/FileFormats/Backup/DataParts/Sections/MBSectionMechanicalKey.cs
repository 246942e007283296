/*
 * Maps one mechanical key between the data model and the backup format, including its key line,
 * holder, hand-out and hand-in references as plain integers. GetData copies the key's values in
 * and narrows CreationMode and Status to bytes. SaveData and SaveDemoData build a new key with
 * identical field mapping under the caller's system ID. SaveData sends it to the mechanical-keys
 * transceiver, and SaveDemoData sends it to the mechanical-keys service. No reference is checked
 * or remapped here, so each number is written back exactly as read.
 */
using ElvoTor.Types.Keys;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionMechanicalKey : MBDataPart
    {
        
        
        
        /// <summary>
        /// Every string starts empty and every number or enum at zero; elements missing from the
        /// XML keep these values.
        /// </summary>
        public MBSectionMechanicalKey()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.IDExternal = "";
            this.IDKeyLine = 0;
            this.Name = "";
            this.Marking = "";
            this.AltMarking = "";
            this.IDKeyHolder = 0;
            this.IDHandOut = 0;
            this.Notes = "";
            this.CreationMode = 0;
            this.Status = 0;
            this.IDHandIn = 0;
            this.StatusChangedNotes = "";
        }


        
        /// <summary>
        /// Written by GetData only; both save methods take the system from their idSystem argument
        /// instead.
        /// </summary>
        public int IDSystem { get; set; }
        
        public int ID { get; set; }
        
        public string IDExternal { get; set; }
        
        public int IDKeyLine { get; set; }
        
        public string Name { get; set; }
        
        public string Marking { get; set; }
        
        public string AltMarking { get; set; }
        
        /// <summary>
        /// IDKeyHolder, IDHandOut and IDHandIn are copied unchanged in both directions, with no
        /// lookup of the records they point to.
        /// </summary>
        public int IDKeyHolder { get; set; }
        
        public int IDHandOut { get; set; }
        
        public string Notes { get; set; }
        
        public byte CreationMode { get; set; }
        
        public byte Status { get; set; }
        
        public int IDHandIn { get; set; }
        
        public string StatusChangedNotes { get; set; }


        
        public void GetData(MBContext context, ElvoTor.DataModel.MechanicalKey mechanicalKey)
        {
            this.IDSystem = mechanicalKey.IDSystem;
            this.ID = mechanicalKey.ID;
            this.IDExternal = mechanicalKey.IDExternal;
            this.IDKeyLine = mechanicalKey.IDKeyLine;
            this.Name = mechanicalKey.Name;
            this.Marking = mechanicalKey.Marking;
            this.AltMarking = mechanicalKey.AltMarking;
            this.IDKeyHolder = mechanicalKey.IDKeyHolder;
            this.IDHandOut = mechanicalKey.IDHandOut;
            this.Notes = mechanicalKey.Notes;
            this.CreationMode = (byte)mechanicalKey.CreationMode;
            // Status is narrowed to a byte like CreationMode; values above 255 do not survive the
            // cast back in SaveData.
            this.Status = (byte)mechanicalKey.Status;
            this.IDHandIn = mechanicalKey.IDHandIn;
            this.StatusChangedNotes = mechanicalKey.StatusChangedNotes;
        }


        
        public void SaveData(MBContext context, int idSystem)
        {
            var mechanicalKey = new ElvoTor.DataModel.MechanicalKey();
            // The key is rebuilt under the target system's ID while ID stays as in the backup,
            // letting one backup be restored into a different system.
            mechanicalKey.IDSystem = idSystem;
            mechanicalKey.ID = this.ID;
            mechanicalKey.IDExternal = this.IDExternal;
            mechanicalKey.IDKeyLine = this.IDKeyLine;
            mechanicalKey.Name = this.Name;
            mechanicalKey.Marking = this.Marking;
            mechanicalKey.AltMarking = this.AltMarking;
            mechanicalKey.IDKeyHolder = this.IDKeyHolder;
            mechanicalKey.IDHandOut = this.IDHandOut;
            mechanicalKey.Notes = this.Notes;
            mechanicalKey.CreationMode = (KeyCreationMode)this.CreationMode;
            mechanicalKey.Status = (KeyStatus)this.Status;
            mechanicalKey.IDHandIn = this.IDHandIn;
            mechanicalKey.StatusChangedNotes = this.StatusChangedNotes;


            MechanicalKeysTransceiver.CreateMechanicalKey(mechanicalKey);
        }

        
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var mechanicalKey = new ElvoTor.DataModel.MechanicalKey();
            mechanicalKey.IDSystem = idSystem;
            mechanicalKey.ID = this.ID;
            mechanicalKey.IDExternal = this.IDExternal;
            mechanicalKey.IDKeyLine = this.IDKeyLine;
            mechanicalKey.Name = this.Name;
            mechanicalKey.Marking = this.Marking;
            mechanicalKey.AltMarking = this.AltMarking;
            mechanicalKey.IDKeyHolder = this.IDKeyHolder;
            mechanicalKey.IDHandOut = this.IDHandOut;
            mechanicalKey.Notes = this.Notes;
            mechanicalKey.CreationMode = (KeyCreationMode)this.CreationMode;
            mechanicalKey.Status = (KeyStatus)this.Status;
            mechanicalKey.IDHandIn = this.IDHandIn;
            mechanicalKey.StatusChangedNotes = this.StatusChangedNotes;


            // Identical mapping to SaveData; only the service receiving the key differs, so any
            // field change must be made in both methods.
            MechanicalKeysService.CreateMechanicalKey(mechanicalKey);
        }
    }
}
