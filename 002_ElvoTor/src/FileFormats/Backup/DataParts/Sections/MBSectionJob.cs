/*
 * Backs up one job and the key tasks that belong to it, and rebuilds them on restore. GetData
 * flattens a Job into plain values: enums become bytes, the creation time becomes formatted text
 * and the extra data becomes hex; then CKeyTasks reads the tasks of that job. SaveData reverses
 * each conversion into a new Job for the target system, creates it through JobsTransceiver and
 * only then saves the tasks. SaveDemoData does the same conversions but passes the job to the
 * cylinder or dynamic-key job service instead.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionJob : MBDataPart
    {
        public MBSectionJob()
        {
            IDSystem = 0;
            ID = 0;
            IDCKey = 0;
            Type = 0;
            Status = 0;
            Reason = 0;
            CreationDateTime = "";
            ElementType = 0;
            IDElement = 0;
            IDAuxElement = 0;
            CylinderSide = 0;
            CKeyTasks = new MBSectionCKeyTasks();
        }

        public int IDSystem { get; set; }
        public int ID { get; set; }
        public int IDCKey { get; set; }
        public byte Type { get; set; }
        public byte Status { get; set; }
        public byte Reason { get; set; }
        public string CreationDateTime { get; set; }
        public byte ElementType { get; set; }
        public int IDElement { get; set; }
        public int IDAuxElement { get; set; }
        public byte CylinderSide { get; set; }
        /// <summary>
        /// This stays null unless the job has extra data, and both save methods set the job's
        /// ExtraData only when it is not null, so a job without extra data is restored without it.
        /// </summary>
        public string ExtraData { get; set; }
        public MBSectionCKeyTasks CKeyTasks { get; set; }

        public void GetData(MBContext context, Job job)
        {
            IDSystem = job.IDSystem;
            ID = job.ID;
            IDCKey = job.IDCKey;
            Type = (byte)job.Type;
            Status = (byte)job.Status;
            Reason = (byte)job.Reason;
            // The date is written as text in ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, and SaveData and
            // SaveDemoData parse it back with that same format, so changing the format breaks
            // reading of existing backups.
            CreationDateTime = job.CreationDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
            ElementType = (byte)job.ElementType;
            IDElement = job.IDElement;
            IDAuxElement = job.IDAuxElement;
            CylinderSide = (byte)job.CylinderSide;

            if (job.ExtraData != null)
            {
                ExtraData = HexadecimalUtils.ByteArrayToHexadecimal(job.ExtraData);
            }

            CKeyTasks.GetData(context, job);
        }

        public void SaveData(MBContext context, int idSystem)
        {
            Job job = new Job();

            // The restored job belongs to the idSystem argument, while its own ID, key id and
            // element ids are carried over unchanged from the backup.
            job.IDSystem = idSystem;
            job.ID = ID;
            job.IDCKey = IDCKey;
            job.Type = (JobType)Type;
            job.Status = (JobStatus)Status;
            job.Reason = (JobReason)Reason;
            // ParseExact throws a FormatException if the stored text does not match the format
            // exactly.
            job.CreationDateTime = DateTime.ParseExact(CreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
            job.ElementType = (JobElement)ElementType;
            job.IDElement = IDElement;
            job.IDAuxElement = IDAuxElement;
            job.CylinderSide = (LockchartAccessSide)CylinderSide;

            if (ExtraData != null)
            {
                job.ExtraData = HexadecimalUtils.HexadecimalToByteArray(ExtraData);
            }

            // The job is created before its tasks are saved, and the same Job object is then
            // handed to CKeyTasks.
            JobsTransceiver.CreateJob(job);

            CKeyTasks.SaveData(context, job);
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            Job job = new Job();

            job.IDSystem = idSystem;
            job.ID = ID;
            job.IDCKey = IDCKey;
            job.Type = (JobType)Type;
            job.Status = (JobStatus)Status;
            job.Reason = (JobReason)Reason;
            job.CreationDateTime = DateTime.ParseExact(CreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
            job.ElementType = (JobElement)ElementType;
            job.IDElement = IDElement;
            job.IDAuxElement = IDAuxElement;
            job.CylinderSide = (LockchartAccessSide)CylinderSide;

            if (ExtraData != null)
            {
                job.ExtraData = HexadecimalUtils.HexadecimalToByteArray(ExtraData);
            }

            // Only cylinder and dynamic-key jobs are registered with a demo service; for any other
            // element type no job is created here, but its tasks are still passed on to CKeyTasks.
            if (job.ElementType == JobElement.Cylinder)
            {
                CylinderJobsService.CreateCylinderJob(job);
            }

            if (job.ElementType == JobElement.DynamicKey)
            {
                DynamicKeyJobsService.CreateDynamicKeyJob(job);
            }

            CKeyTasks.SaveDemoData(context, job);
        }
    }
}
