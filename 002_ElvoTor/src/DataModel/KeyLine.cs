/*
 * Holds one key line record, keyed by IDSystem and an int ID, with string labels, a creation mode,
 * two key counts, a status and a line position. Each setter declared here except IDExternal does
 * nothing for an equal value and otherwise stores the value and calls Changed with a resource
 * string. Validate matches column names against those same resource strings, so the string the
 * Name, Marking, AltMarking or Notes setter reports also selects that property's check.
 * CloneEntity and AssignEntity copy values through the setters, and Compare checks fields one by
 * one.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.DataModel;

public class KeyLine : SystemIndexedEntity<int>
{
	private KeyCreationMode _creationMode;

	private int _mechanicalKeyQty;

	private int _keyGroupQty;

	private int _linePosition;

	private KeyStatus _status;

	/// <summary>
	/// Starts from a resource string rather than empty, so a new KeyLine keeps that value until
	/// IDExternal is assigned.
	/// </summary>
	private string _idExternal = StringResources.Get(71606);

	private string _name = "";

	private string _marking = "";

	private string _altMarking = "";

	private string _notes = "";

	public string IDExternal
	{
		get
		{
			return _idExternal;
		}
		// Unlike the other setters here, this one has no equality check and never calls Changed,
		// so edits to IDExternal are not reported.
		set
		{
			_idExternal = value;
		}
	}

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			// Strings compare by value, so assigning an equal string leaves the field alone and
			// raises no Changed.
			if (!(_name == value))
			{
				_name = value;
				// Validate treats this same resource string as the column name that selects
				// ValidateName.
				Changed(StringResources.Get(50456));
			}
		}
	}

	public string Marking
	{
		get
		{
			return _marking;
		}
		set
		{
			if (!(_marking == value))
			{
				_marking = value;
				Changed(StringResources.Get(61802));
			}
		}
	}

	public string AltMarking
	{
		get
		{
			return _altMarking;
		}
		set
		{
			if (!(_altMarking == value))
			{
				_altMarking = value;
				Changed(StringResources.Get(61817));
			}
		}
	}

	public string Notes
	{
		get
		{
			return _notes;
		}
		set
		{
			if (!(_notes == value))
			{
				_notes = value;
				Changed(StringResources.Get(50914));
			}
		}
	}

	public KeyCreationMode CreationMode
	{
		get
		{
			return _creationMode;
		}
		set
		{
			if (_creationMode != value)
			{
				_creationMode = value;
				Changed(StringResources.Get(117004));
			}
		}
	}

	public int MechanicalKeyQty
	{
		get
		{
			return _mechanicalKeyQty;
		}
		set
		{
			if (_mechanicalKeyQty != value)
			{
				_mechanicalKeyQty = value;
				Changed(StringResources.Get(117875));
			}
		}
	}

	public int KeyGroupQty
	{
		get
		{
			return _keyGroupQty;
		}
		set
		{
			if (_keyGroupQty != value)
			{
				_keyGroupQty = value;
				Changed(StringResources.Get(117908));
			}
		}
	}

	public KeyStatus Status
	{
		get
		{
			return _status;
		}
		set
		{
			if (!(_status == value))
			{
				_status = value;
				Changed(StringResources.Get(67250));
			}
		}
	}

	public int LinePosition
	{
		get
		{
			return _linePosition;
		}
		set
		{
			if (_linePosition != value)
			{
				_linePosition = value;
				Changed(StringResources.Get(117931));
			}
		}
	}

	public KeyLine()
	{
	}

	/// <summary>
	/// Builds the copy through its setters, so Changed runs on the new instance for each value that
	/// differs from the field's initial value; for example, a Name of "A" triggers one Changed for
	/// Name, while an empty Notes triggers none.
	/// </summary>
	public KeyLine CloneEntity()
	{
		return new KeyLine
		{
			IDSystem = IDSystem,
			ID = ID,
			IDExternal = IDExternal,
			Name = Name,
			Marking = Marking,
			AltMarking = AltMarking,
			Notes = Notes,
			CreationMode = CreationMode,
			MechanicalKeyQty = MechanicalKeyQty,
			KeyGroupQty = KeyGroupQty,
			Status = Status,
			LinePosition = LinePosition
		};
	}

	/// <summary>
	/// Overwrites this instance through the setters, so Changed runs only for properties whose
	/// value really differs; IDExternal is copied without a Changed call. A null keyLine throws on
	/// the first read.
	/// </summary>
	public void AssignEntity(KeyLine keyLine)
	{
		IDSystem = keyLine.IDSystem;
		ID = keyLine.ID;
		IDExternal = keyLine.IDExternal;
		Name = keyLine.Name;
		Marking = keyLine.Marking;
		AltMarking = keyLine.AltMarking;
		Notes = keyLine.Notes;
		CreationMode = keyLine.CreationMode;
		MechanicalKeyQty = keyLine.MechanicalKeyQty;
		KeyGroupQty = keyLine.KeyGroupQty;
		Status = keyLine.Status;
		LinePosition = keyLine.LinePosition;
	}

	/// <summary>
	/// Returns false at the first field that differs, checking in order from IDSystem to Status,
	/// and returns true once all of those match. String fields compare by value, and a null
	/// argument throws NullReferenceException.
	/// </summary>
	public static bool Compare(KeyLine keyLine1, KeyLine keyLine2)
	{
		if (keyLine1.IDSystem != keyLine2.IDSystem)
		{
			return false;
		}
		if (keyLine1.ID != keyLine2.ID)
		{
			return false;
		}
		if (keyLine1.IDExternal != keyLine2.IDExternal)
		{
			return false;
		}
		if (keyLine1.Name != keyLine2.Name)
		{
			return false;
		}
		if (keyLine1.Marking != keyLine2.Marking)
		{
			return false;
		}
		if (keyLine1.AltMarking != keyLine2.AltMarking)
		{
			return false;
		}
		if (keyLine1.Notes != keyLine2.Notes)
		{
			return false;
		}
		if (keyLine1.CreationMode != keyLine2.CreationMode)
		{
			return false;
		}
		if (keyLine1.MechanicalKeyQty != keyLine2.MechanicalKeyQty)
		{
			return false;
		}
		if (keyLine1.KeyGroupQty != keyLine2.KeyGroupQty)
		{
			return false;
		}
		if (keyLine1.Status != keyLine2.Status)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Public entry to the protected Validate, so code outside the class hierarchy can check a
	/// single column by name.
	/// </summary>
	public CustomValidationResult ValidateKeyLine(string columnName)
	{
		return Validate(columnName);
	}

	/// <summary>
	/// Dispatches on the column name. The Name key goes to ValidateName, which also receives
	/// CreationMode, and Marking, AltMarking and Notes each go to their own check. Any other name,
	/// null included, gets a default-constructed CustomValidationResult, and each call builds a new
	/// KeyLineValidator.
	/// </summary>
	protected override CustomValidationResult Validate(string columnName)
	{
		if (!(columnName == StringResources.Get(50456)))
		{
			if (columnName == StringResources.Get(61802))
			{
				return new KeyLineValidator().ValidateMarking(Marking);
			}
			if (columnName == StringResources.Get(61817))
			{
				return new KeyLineValidator().ValidateAltMarking(AltMarking);
			}
			if (columnName == StringResources.Get(50914))
			{
				return new KeyLineValidator().ValidateNotes(Notes);
			}
		}
		else
		{
			return new KeyLineValidator().ValidateName(Name, CreationMode);
		}
		return new CustomValidationResult();
	}
}
