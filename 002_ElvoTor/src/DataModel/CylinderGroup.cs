/*
 * Holds one named cylinder group's details and reports each real field change through Changed. It
 * also copies, assigns and compares the same eight fields, and validates the Name and Notes
 * columns through CylinderGroupValidator. Any new field must be added to CloneEntity, AssignEntity
 * and Compare, or copies will lose it and comparisons will ignore it.
 */
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Lockchart;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Systems;

namespace ElvoTor.DataModel
{
    public class CylinderGroup : Base.SystemIndexedEntity<int>
    {
        private int _position;
        private int _cylinderQty;
        /// <summary>
        /// Stored here as a plain int; nothing in this class looks it up.
        /// </summary>
        private int _accessesIndex;
        private string _name = "";
        private string _notes = "";
        private string _idExternal = "";
    
        public CylinderGroup() : base()
        {

        }

        public string IDExternal
        {
            get { return _idExternal; }
            set
            {
                // Each setter compares with the current value first, so Changed fires only when a
                // value actually differs.
                if (_idExternal == value)
                    return;
                _idExternal = value;
                Changed(nameof(IDExternal));
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                Changed(nameof(Name));
            }
        }

        public int CylinderQty
        {
            get { return _cylinderQty; }
            set
            {
                if (_cylinderQty == value)
                    return;
                _cylinderQty = value;
                Changed(nameof(CylinderQty));
            }
        }

        public int Position
        {
            get { return _position; }
            set
            {
                if (_position == value)
                    return;
                _position = value;
                Changed(nameof(Position));
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes == value)
                    return;
                _notes = value;
                Changed(nameof(Notes));
            }
        }

        public int AccessesIndex
        {
            get { return _accessesIndex; }
            set
            {
                if (_accessesIndex == value)
                    return;
                _accessesIndex = value;
                Changed(nameof(AccessesIndex));
            }
        }

        /// <summary>
        /// Create an copy of this object
        /// </summary>
        /// <returns></returns>
        public CylinderGroup CloneEntity()
        {
            // The object initializer goes through the setters, so the new object gets a Changed
            // call for each field that differs from its default.
            return new CylinderGroup()
            {
                IDSystem = IDSystem,
                ID = ID,
                IDExternal = IDExternal,
                Name = Name,
                Position = Position,
                Notes = Notes,
                CylinderQty = CylinderQty,
                AccessesIndex = AccessesIndex
            };
        }

        /// <summary>
        /// Assign given object to this object
        /// </summary>
        /// <param name="cylinderGroup"></param>
        public void AssignEntity(CylinderGroup cylinderGroup)
        {
            // Because the setters skip equal values, assigning an identical group raises no change
            // notifications for these fields.
            IDSystem = cylinderGroup.IDSystem;
            ID = cylinderGroup.ID;
            IDExternal = cylinderGroup.IDExternal;
            Name = cylinderGroup.Name;
            Position = cylinderGroup.Position;
            Notes = cylinderGroup.Notes;
            CylinderQty = cylinderGroup.CylinderQty;
            AccessesIndex = cylinderGroup.AccessesIndex;
        }

        public CustomValidationResult ValidateCylinderGroup(string columnName)
        {
            return Validate(columnName);
        }

        /// <summary>
        /// Both arguments are dereferenced without a check, so a null argument throws
        /// NullReferenceException. Strings are compared by value, and ID is compared as an int.
        /// </summary>
        public static bool Compare(CylinderGroup cylGroup1, CylinderGroup cylGroup2)
        {
            if (cylGroup1.IDSystem != cylGroup2.IDSystem)
                return false;
            if (cylGroup1.ID != cylGroup2.ID)
                return false;
            if (cylGroup1.IDExternal != cylGroup2.IDExternal)
                return false;
            if (cylGroup1.Name != cylGroup2.Name)
                return false;

            if (cylGroup1.Position != cylGroup2.Position)
                return false;
            if (cylGroup1.Notes != cylGroup2.Notes)
                return false;
            if (cylGroup1.CylinderQty != cylGroup2.CylinderQty)
                return false;
            if (cylGroup1.AccessesIndex != cylGroup2.AccessesIndex)
                return false;
            return true;
        }

        /// <summary>
        /// Only Name and Notes are validated; any other column name gets a newly created
        /// CustomValidationResult.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            if (columnName == nameof(Name)) return new CylinderGroupValidator().ValidateName(Name);
            if (columnName == nameof(Notes)) return new CylinderGroupValidator().ValidateNotes(Notes);
            return new CustomValidationResult();
        }  

    }
}
