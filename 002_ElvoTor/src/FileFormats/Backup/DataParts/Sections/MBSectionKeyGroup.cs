/*
 * Maps one key group between the data model and the backup format as flat fields. GetData copies a
 * group's values in and narrows its two enum values to bytes. SaveData builds a new group from
 * those fields and hands it to the key-groups transceiver. SaveDemoData does the same work but
 * hands the group to the key-groups service instead.
 */
using ElvoTor.Types.Keys;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionKeyGroup : MBDataPart
    {
        
        
        
        /// <summary>
        /// Strings start empty rather than null, and every number starts at zero, so a partially
        /// filled instance still yields defined values.
        /// </summary>
        public MBSectionKeyGroup()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.IDExternal = "";
            this.IDKeyLine = 0;
            this.Name = "";
            this.ElectronicKeyQty = 0;
            this.Notes = "";
            this.CLIQGroup = 0;
            this.CLIQFCode = 0;
            this.Status = 0;
            this.GroupSIDWrong = false;
        }
        

        
        /// <summary>
        /// Written by GetData but not read by either save method, which take the system ID from
        /// their argument.
        /// </summary>
        public int IDSystem { get; set; }
        
        public int ID { get; set; }
        
        public string IDExternal { get; set; }
        
        public int IDKeyLine { get; set; }
        
        public string Name { get; set; }
        
        public int ElectronicKeyQty { get; set; }
        
        public string Notes { get; set; }
        
        public int CLIQGroup { get; set; }
        
        public byte CLIQFCode { get; set; }
        
        public byte Status { get; set; }
        
        public bool GroupSIDWrong { get; set; }

        
        public void GetData(MBContext context, ElvoTor.DataModel.KeyGroup keyGroup)
        {
            this.IDSystem = keyGroup.IDSystem;
            this.ID = keyGroup.ID;
            this.IDExternal = keyGroup.IDExternal;
            this.IDKeyLine = keyGroup.IDKeyLine;
            this.Name = keyGroup.Name;
            this.ElectronicKeyQty = keyGroup.ElectronicKeyQty;

            this.Notes = keyGroup.Notes;
            this.CLIQGroup = keyGroup.CLIQGroup;
            // The enum is stored as a byte; only underlying values 0 to 255 come back unchanged
            // when SaveData casts the byte back.
            this.CLIQFCode = (byte)keyGroup.CLIQFCode;
            this.Status = (byte)keyGroup.Status;
            this.GroupSIDWrong = keyGroup.GroupSIDWrong;
        }

        
        public void SaveData(MBContext context, int idSystem)
        {
            var keyGroup = new ElvoTor.DataModel.KeyGroup();
            // The idSystem argument, not the stored IDSystem, decides which system the group lands
            // in, so a backup can be restored into another system; ID and IDKeyLine are kept as in
            // the backup.
            keyGroup.IDSystem = idSystem;
            keyGroup.ID = this.ID;
            keyGroup.IDExternal = this.IDExternal;
            keyGroup.IDKeyLine = this.IDKeyLine;
            keyGroup.Name = this.Name;
            keyGroup.ElectronicKeyQty = this.ElectronicKeyQty;

            keyGroup.Notes = this.Notes;
            keyGroup.CLIQGroup = this.CLIQGroup;
            keyGroup.CLIQFCode = (CLIQAPIFCode)this.CLIQFCode;
            keyGroup.Status = (KeyStatus)this.Status;
            keyGroup.GroupSIDWrong = this.GroupSIDWrong;


            KeyGroupsTransceiver.CreateKeyGroup(keyGroup);
        }

        
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var keyGroup = new ElvoTor.DataModel.KeyGroup();
            keyGroup.IDSystem = idSystem;
            keyGroup.ID = this.ID;
            keyGroup.IDExternal = this.IDExternal;
            keyGroup.IDKeyLine = this.IDKeyLine;
            keyGroup.Name = this.Name;
            keyGroup.ElectronicKeyQty = this.ElectronicKeyQty;

            keyGroup.Notes = this.Notes;
            keyGroup.CLIQGroup = this.CLIQGroup;
            keyGroup.CLIQFCode = (CLIQAPIFCode)this.CLIQFCode;
            keyGroup.Status = (KeyStatus)this.Status;
            keyGroup.GroupSIDWrong = this.GroupSIDWrong;

            // Same mapping as SaveData; only the destination differs.
            KeyGroupsService.CreateKeyGroup(keyGroup);
        }
    }
}
