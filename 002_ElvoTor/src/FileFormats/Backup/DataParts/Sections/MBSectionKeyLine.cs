/*
 * Maps one key line between the data model and the backup format as flat properties. GetData
 * copies a line in and stores CreationMode and Status as bytes. SaveData and SaveDemoData rebuild
 * a fresh key line under the caller's system ID and pass it to the key-lines transceiver or the
 * key-lines service. The two save paths repeat the same field mapping, so a new field must be
 * added to GetData and to both of them.
 */
using ElvoTor.Types.Keys;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionKeyLine : MBDataPart
    {      
        
        
        /// <summary>
        /// Strings start empty, not null, and numbers and enums start at zero, so fields absent
        /// from a read element keep these values.
        /// </summary>
        public MBSectionKeyLine()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.IDExternal = "";
            this.Name = "";
            this.Marking = "";
            this.AltMarking = "";
            this.MechanicalKeyQty = 0;
            this.KeyGroupQty = 0;
            this.Notes = "";
            this.CreationMode = 0;
            this.Status = 0;
        }
        

        
        /// <summary>
        /// Filled by GetData; the save methods ignore it and use their idSystem argument.
        /// </summary>
        public int IDSystem { get; set; }
        
        public int ID { get; set; }
        
        public string IDExternal { get; set; }
        
        public string Name { get; set; }
        
        public string Marking { get; set; }
        
        public string AltMarking { get; set; }
        
        public int MechanicalKeyQty { get; set; }
        
        public int KeyGroupQty { get; set; }
        
        public string Notes { get; set; }
        
        public byte CreationMode { get; set; }
        
        public byte Status { get; set; }


        
        public void GetData(MBContext context, ElvoTor.DataModel.KeyLine keyLine)
        {
            this.IDSystem = keyLine.IDSystem;
            this.ID = keyLine.ID;
            this.IDExternal = keyLine.IDExternal;
            this.Name = keyLine.Name;
            this.Marking = keyLine.Marking;
            this.AltMarking = keyLine.AltMarking;
            this.MechanicalKeyQty = keyLine.MechanicalKeyQty;
            this.KeyGroupQty = keyLine.KeyGroupQty;
            this.Notes = keyLine.Notes;
            // Narrowed to byte; an enum value above 255 would not round-trip, since SaveData casts
            // the byte straight back.
            this.CreationMode = (byte)keyLine.CreationMode;
            this.Status = (byte)keyLine.Status;
        }


        
        public void SaveData(MBContext context, int idSystem)
        {
            var keyLine = new ElvoTor.DataModel.KeyLine();
            // Rebinds the line to the target system while keeping its backup ID, so IDKeyLine
            // values copied unchanged by the other sections still carry the same number.
            keyLine.IDSystem = idSystem;
            keyLine.ID = this.ID;
            keyLine.IDExternal = this.IDExternal;
            keyLine.Name = this.Name;
            keyLine.Marking = this.Marking;
            keyLine.AltMarking = this.AltMarking;
            keyLine.MechanicalKeyQty = this.MechanicalKeyQty;
            keyLine.KeyGroupQty = this.KeyGroupQty;
            keyLine.Notes = this.Notes;
            keyLine.CreationMode = (KeyCreationMode)this.CreationMode;
            keyLine.Status = (KeyStatus)this.Status;

            KeyLinesTransceiver.CreateKeyLine(keyLine);       
        }

        
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var keyLine = new ElvoTor.DataModel.KeyLine();
            keyLine.IDSystem = idSystem;
            keyLine.ID = this.ID;
            keyLine.IDExternal = this.IDExternal;
            keyLine.Name = this.Name;
            keyLine.Marking = this.Marking;
            keyLine.AltMarking = this.AltMarking;
            keyLine.MechanicalKeyQty = this.MechanicalKeyQty;
            keyLine.KeyGroupQty = this.KeyGroupQty;
            keyLine.Notes = this.Notes;
            keyLine.CreationMode = (KeyCreationMode)this.CreationMode;
            keyLine.Status = (KeyStatus)this.Status;

            KeyLinesService.CreateKeyLine(keyLine);
        }
    }
}
