/*
 * Holds one mechanical key record: its labels and notes, the key line and key holder it refers to
 * by id, its creation mode and status, the ids of a hand-out and a hand-in, and notes on a status
 * change. Setters ignore equal values. Most of them call Changed with a resource string, but
 * IDExternal and IDKeyLine store their value without it. HandOut and HandIn are fetched through
 * lazy finders and cached until their id changes, while KeyHolder is looked up on every read.
 * Validate maps the resource strings used by the Name, Marking, AltMarking and Notes setters to
 * MechanicalKeyValidator checks.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Utils;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel;

public class MechanicalKey : SystemIndexedEntity<int>, IOverdueNotificationKey
{
	private int _idKeyLine;

	private int _idKeyHolder;

	private KeyCreationMode _creationMode;

	private KeyStatus _status;

	private int _idHandOut;

	/// <summary>
	/// Cached result of HandOut. The IDHandOut setter clears it, so the object for an old id is not
	/// returned after the id changes.
	/// </summary>
	private HandOut _handOut;

	private int _idHandIn;

	/// <summary>
	/// Cached result of HandIn, cleared by the IDHandIn setter for the same reason.
	/// </summary>
	private HandIn _handIn;

	/// <summary>
	/// Assigned on every KeyHolder read and cleared by the IDKeyHolder setter; the getter always
	/// looks the person up again rather than returning this value.
	/// </summary>
	private Person _keyHolder;

	private string _idExternal = StringResources.Get(71606);

	private string _name = "";

	private string _marking = "";

	private string _altMarking = "";

	private string _notes = "";

	private string _statusChangedNotes = "";

	public string IDExternal
	{
		get
		{
			return _idExternal;
		}
		// Stores the new value without calling Changed, unlike the label setters below.
		set
		{
			if (_idExternal == value)
			{
				return;
			}
			_idExternal = value;
		}
	}

	public int IDKeyLine
	{
		get
		{
			return _idKeyLine;
		}
		// Refers to the owning key line by id only; the value is stored without calling Changed.
		set
		{
			if (_idKeyLine == value)
			{
				return;
			}
			_idKeyLine = value;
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
			if (!(_name == value))
			{
				_name = value;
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

	public int IDKeyHolder
	{
		get
		{
			return _idKeyHolder;
		}
		set
		{
			// Clearing _keyHolder together with the id stops the stored Person from referring to
			// the previous holder.
			if (!(_idKeyHolder == value))
			{
				_idKeyHolder = value;
				_keyHolder = null;
				Changed(StringResources.Get(91455));
			}
		}
	}

	public Person KeyHolder
	{
		// Each read with a positive id calls PersonLazyFinder, so the result depends on IDSystem
		// as well as IDKeyHolder. A zero or negative id returns null.
		get
		{
			if (_idKeyHolder > 0)
			{
				_keyHolder = new PersonLazyFinder().Get(IDSystem, IDKeyHolder);
				return _keyHolder;
			}
			return null;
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

	public int IDHandOut
	{
		get
		{
			return _idHandOut;
		}
		set
		{
			if (_idHandOut == value)
			{
				return;
			}
			_idHandOut = value;
			_handOut = null;
			Changed(StringResources.Get(47715));
		}
	}

	public HandOut HandOut
	{
		// An id of zero means no hand-out and returns null with no lookup. For example, with
		// IDHandOut 7, the first read fetches by IDSystem and 7, and later reads reuse that object
		// while the finder returned one. Setting IDHandOut to 8 clears the cache, so the next read
		// fetches again.
		get
		{
			if (_idHandOut == 0)
			{
				return null;
			}
			if (_handOut == null)
			{
				_handOut = new HandOutLazyFinder().Get(IDSystem, IDHandOut);
			}
			return _handOut;
		}
	}

	public int IDHandIn
	{
		get
		{
			return _idHandIn;
		}
		set
		{
			if (_idHandIn == value)
			{
				return;
			}
			_idHandIn = value;
			_handIn = null;
			Changed(StringResources.Get(107675));
		}
	}

	public HandIn HandIn
	{
		// Same caching as HandOut, keyed by IDHandIn and cleared by its setter.
		get
		{
			if (_idHandIn == 0)
			{
				return null;
			}
			if (_handIn == null)
			{
				_handIn = new HandInLazyFinder().Get(IDSystem, IDHandIn);
			}
			return _handIn;
		}
	}

	public string StatusChangedNotes
	{
		get
		{
			return _statusChangedNotes;
		}
		set
		{
			if (!(_statusChangedNotes == value))
			{
				_statusChangedNotes = value;
				Changed(StringResources.Get(116023));
			}
		}
	}

	public MechanicalKey()
	{
	}

	/// <summary>
	/// Copies ids and values through the setters but not the cached HandOut, HandIn or Person
	/// objects, so the clone fetches those again when first read.
	/// </summary>
	public MechanicalKey CloneEntity()
	{
		return new MechanicalKey
		{
			IDSystem = IDSystem,
			ID = ID,
			IDExternal = IDExternal,
			IDKeyLine = IDKeyLine,
			Name = Name,
			Marking = Marking,
			AltMarking = AltMarking,
			Notes = Notes,
			IDKeyHolder = IDKeyHolder,
			CreationMode = CreationMode,
			Status = Status,
			IDHandOut = IDHandOut,
			IDHandIn = IDHandIn,
			StatusChangedNotes = StatusChangedNotes
		};
	}

	/// <summary>
	/// Copies through the setters: a change to IDHandOut, IDHandIn or IDKeyHolder also clears the
	/// matching cache, and only values that differ call Changed. A null argument throws.
	/// </summary>
	public void AssignEntity(MechanicalKey mechanicalKey)
	{
		IDSystem = mechanicalKey.IDSystem;
		ID = mechanicalKey.ID;
		IDExternal = mechanicalKey.IDExternal;
		IDKeyLine = mechanicalKey.IDKeyLine;
		Name = mechanicalKey.Name;
		Marking = mechanicalKey.Marking;
		AltMarking = mechanicalKey.AltMarking;
		Notes = mechanicalKey.Notes;
		IDKeyHolder = mechanicalKey.IDKeyHolder;
		CreationMode = mechanicalKey.CreationMode;
		Status = mechanicalKey.Status;
		IDHandOut = mechanicalKey.IDHandOut;
		IDHandIn = mechanicalKey.IDHandIn;
		StatusChangedNotes = mechanicalKey.StatusChangedNotes;
	}

	/// <summary>
	/// Public wrapper that lets callers run the protected Validate for a single column.
	/// </summary>
	public CustomValidationResult ValidateMechanicalKey(string columnName)
	{
		return Validate(columnName);
	}

	/// <summary>
	/// Checks fields from IDSystem to StatusChangedNotes and stops at the first mismatch. Related
	/// objects are compared only by their ids, never as loaded objects, and a null argument throws.
	/// </summary>
	public static bool Compare(MechanicalKey mechanicalKey1, MechanicalKey mechanicalKey2)
	{
		if (mechanicalKey1.IDSystem != mechanicalKey2.IDSystem)
		{
			return false;
		}
		if (mechanicalKey1.ID != mechanicalKey2.ID)
		{
			return false;
		}
		if (mechanicalKey1.IDExternal != mechanicalKey2.IDExternal)
		{
			return false;
		}
		if (mechanicalKey1.IDKeyLine != mechanicalKey2.IDKeyLine)
		{
			return false;
		}
		if (mechanicalKey1.Name != mechanicalKey2.Name)
		{
			return false;
		}
		if (mechanicalKey1.Marking != mechanicalKey2.Marking)
		{
			return false;
		}
		if (mechanicalKey1.AltMarking != mechanicalKey2.AltMarking)
		{
			return false;
		}
		if (mechanicalKey1.Notes != mechanicalKey2.Notes)
		{
			return false;
		}
		if (mechanicalKey1.IDKeyHolder != mechanicalKey2.IDKeyHolder)
		{
			return false;
		}
		if (mechanicalKey1.CreationMode != mechanicalKey2.CreationMode)
		{
			return false;
		}
		if (mechanicalKey1.Status != mechanicalKey2.Status)
		{
			return false;
		}
		if (mechanicalKey1.IDHandOut != mechanicalKey2.IDHandOut)
		{
			return false;
		}
		if (mechanicalKey1.IDHandIn != mechanicalKey2.IDHandIn)
		{
			return false;
		}
		if (mechanicalKey1.StatusChangedNotes != mechanicalKey2.StatusChangedNotes)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same column dispatch as the key line check, except that ValidateName receives only
	/// Name. Unmatched or null column names get a default CustomValidationResult, and each call
	/// creates a new MechanicalKeyValidator.
	/// </summary>
	protected override CustomValidationResult Validate(string columnName)
	{
		if (!(columnName == StringResources.Get(50456)))
		{
			if (columnName == StringResources.Get(61802))
			{
				return new MechanicalKeyValidator().ValidateMarking(Marking);
			}
			if (columnName == StringResources.Get(61817))
			{
				return new MechanicalKeyValidator().ValidateAltMarking(AltMarking);
			}
			if (columnName == StringResources.Get(50914))
			{
				return new MechanicalKeyValidator().ValidateNotes(Notes);
			}
		}
		else
		{
			return new MechanicalKeyValidator().ValidateName(Name);
		}
		return new CustomValidationResult();
	}
}
