/*
 * Describes a programming job that a C-Key carries to a cylinder or dynamic key: its type, status,
 * reason, target element, cylinder side, raw data blocks and linked jobs. Setters store a value
 * and call Changed only on a real change; Selected also sends a SelectedChangedJobMessage through
 * the message manager taken from ServiceLocator. CloneEntity builds a copy through those same
 * setters, and CKey, Cylinder, ElectronicKey and KeyGroup resolve ids with a new lazy finder on
 * every read, choosing the id by ElementType.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Programming job: what a C-Key must carry to a cylinder or dynamic key. IDElement names the cylinder or dynamic key, IDAuxElement the key group or key that the job is about.
    /// </summary>
    public class Job : SystemIndexedEntity<int>
    {
        private JobType _type;
        private JobStatus _status;
        private JobReason _reason;
        private DateTime _creationDateTime;
        private int _idcKey;
        private JobElement _elementType;
        private int _idElement;
        private int _idAuxElement;
        private LockchartAccessSide _cylinderSide;
        /// <summary>
        /// The three byte arrays start as null, unlike LinkedJobs, which starts as an empty string.
        /// </summary>
        private byte[] _extraData;
        private bool _hasAuditTrails;
        private byte[] _jobKey;
        private byte[] _remoteCommandData;
        /// <summary>
        /// Kept as one string; this class neither parses nor checks its contents.
        /// </summary>
        private string _linkedJobs = "";
        private int _taskQty;
        private bool _selected;

        public Job() : base()
        {
        }

        public JobType Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                    return;
                _type = value;
                Changed(nameof(Type));
            }
        }

        public JobStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;
                _status = value;
                Changed(nameof(Status));
            }
        }

        public JobReason Reason
        {
            get { return _reason; }
            set
            {
                if (_reason == value)
                    return;
                _reason = value;
                Changed(nameof(Reason));
            }
        }

        public DateTime CreationDateTime
        {
            get { return _creationDateTime; }
            set
            {
                if (_creationDateTime == value)
                    return;
                _creationDateTime = value;
                Changed(nameof(CreationDateTime));
            }
        }

        public int IDCKey
        {
            get { return _idcKey; }
            set
            {
                if (_idcKey == value)
                    return;
                _idcKey = value;
                Changed(nameof(IDCKey));
            }
        }

        public JobElement ElementType
        {
            get { return _elementType; }
            set
            {
                if (_elementType == value)
                    return;
                _elementType = value;
                Changed(nameof(ElementType));
            }
        }

        public int IDElement
        {
            get { return _idElement; }
            set
            {
                if (_idElement == value)
                    return;
                _idElement = value;
                Changed(nameof(IDElement));
            }
        }

        public int IDAuxElement
        {
            get { return _idAuxElement; }
            set
            {
                if (_idAuxElement == value)
                    return;
                _idAuxElement = value;
                Changed(nameof(IDAuxElement));
            }
        }

        public LockchartAccessSide CylinderSide
        {
            get { return _cylinderSide; }
            set
            {
                if (_cylinderSide == value)
                    return;
                _cylinderSide = value;
                Changed(nameof(CylinderSide));
            }
        }

        public byte[] ExtraData
        {
            get { return _extraData; }
            set
            {
                // The == on byte[] compares references, so assigning a new array with the same
                // bytes calls Changed, while editing the stored array in place does not.
                if (_extraData == value)
                    return;
                _extraData = value;
                Changed(nameof(ExtraData));
            }
        }

        public bool HasAuditTrails
        {
            get { return _hasAuditTrails; }
            set
            {
                if (_hasAuditTrails == value)
                    return;
                _hasAuditTrails = value;
                Changed(nameof(HasAuditTrails));
            }
        }

        public byte[] JobKey
        {
            get { return _jobKey; }
            set
            {
                // The same reference comparison holds for JobKey and RemoteCommandData.
                if (_jobKey == value)
                    return;
                _jobKey = value;
                Changed(nameof(JobKey));
            }
        }

        public byte[] RemoteCommandData
        {
            get { return _remoteCommandData; }
            set
            {
                if (_remoteCommandData == value)
                    return;
                _remoteCommandData = value;
                Changed(nameof(RemoteCommandData));
            }
        }

        public string LinkedJobs
        {
            get { return _linkedJobs; }
            set
            {
                if (_linkedJobs == value)
                    return;
                _linkedJobs = value;
                Changed(nameof(LinkedJobs));
            }
        }

        public int TaskQty
        {
            get { return _taskQty; }
            set
            {
                if (_taskQty == value)
                    return;
                _taskQty = value;
                Changed(nameof(TaskQty));
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                Changed(nameof(Selected));
                // Runs after the field is stored and Changed is called, so message handlers read
                // the new Selected value; an unchanged value never gets here because the early
                // return comes first.
                ServiceLocator.Current.GetService<IMessageManager>().Process(new SelectedChangedJobMessage(this));
            }
        }

        /// <summary>
        /// Create a copy of this object
        /// </summary>
        public Job CloneEntity()
        {
            // Every value passes through the setters of the new job, so Changed is called for each
            // non-default value; because a new job starts unselected, copying a selected job sends
            // a SelectedChangedJobMessage for the copy. The arrays are shared by reference with
            // this job, not duplicated.
            return new Job()
            {
                IDSystem = IDSystem,
                ID = ID,
                Type = Type,
                Status = Status,
                Reason = Reason,
                CreationDateTime = CreationDateTime,
                IDCKey = IDCKey,
                ElementType = ElementType,
                IDElement = IDElement,
                IDAuxElement = IDAuxElement,
                CylinderSide = CylinderSide,
                ExtraData = ExtraData,
                HasAuditTrails = HasAuditTrails,
                JobKey = JobKey,
                RemoteCommandData = RemoteCommandData,
                LinkedJobs = LinkedJobs,
                TaskQty = TaskQty,
                Selected = Selected,
            };
        }

        /// <summary>
        /// The C-Key that carries the job, found by IDCKey.
        /// </summary>
        public CKey CKey
        {
            // A new CKeyLazyFinder is made on each read and asked with IDSystem and IDCKey; no
            // result is stored on the job.
            get { return new CKeyLazyFinder().Get(IDSystem, IDCKey); }
        }

        /// <summary>
        /// The cylinder of a cylinder job; null for other jobs.
        /// </summary>
        public Cylinder Cylinder
        {
            // Only cylinder jobs look up IDElement; for any other ElementType no finder is made
            // and null is returned.
            get { return ElementType == JobElement.Cylinder ? new CylinderLazyFinder().Get(IDSystem, IDElement) : null; }
        }

        /// <summary>
        /// The dynamic key of a dynamic key job, else the key that the job is about.
        /// </summary>
        public ElectronicKey ElectronicKey
        {
            // The id is chosen by ElementType: for a dynamic key job with IDElement 7 and
            // IDAuxElement 3 the lookup uses 7, and for any other type it uses 3.
            get { return new ElectronicKeyLazyFinder().Get(IDSystem, ElementType == JobElement.DynamicKey ? IDElement : IDAuxElement); }
        }

        /// <summary>
        /// The key group that the job is about, found by IDAuxElement.
        /// </summary>
        public KeyGroup KeyGroup
        {
            // Always uses IDAuxElement, whatever ElementType is, so it reads the same id that
            // ElectronicKey uses for jobs that are not dynamic key jobs.
            get { return new KeyGroupLazyFinder().Get(IDSystem, IDAuxElement); }
        }

    }
}
