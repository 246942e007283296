/*
 * One audit-trail entry for a cylinder event. It holds integer IDs for the cylinder, CKey,
 * electronic key and key holder, plus the time and the command bytes. Each ID setter drops the
 * cached object and announces both the ID and the object property. Each object getter then
 * resolves that ID on first use through a lazy finder, keyed by the entity's IDSystem together
 * with the ID.
 */
using System;

using ElvoTor.DataModel.Base;

using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.Lists.AuditTrailList
{
	public class CylinderAuditTrailItem : SystemIndexedEntity<int>
	{
		#region Ctor
		public CylinderAuditTrailItem()
		{

		}
		#endregion
		#region Properties
		#region cylinder
		private int cylinder;
		/// <summary>
		/// Cache for the resolved Cylinder. It stays null until the Cylinder getter first runs and
		/// is reset whenever IDCylinder changes.
		/// </summary>
		private Cylinder cylinderObject;
		public int IDCylinder
		{
			get { return cylinder; }
			set
			{
				// Setting the same ID again changes nothing and raises no notification. A new ID
				// clears the cache, so the next Cylinder read looks up the new record instead of
				// returning the old one.
				if (cylinder == value)
					return;
				cylinder = value;
				cylinderObject = null;
				Changed("IDCylinder");
				Changed("Cylinder");
			}
		}
		public Cylinder Cylinder
		{
			get
			{
				// If the finder returns null, the cache stays null and every later read repeats
				// the lookup. The lookup uses the IDSystem current at that moment, so changing
				// IDSystem after a lookup leaves the cached object as it is.
				if (cylinderObject == null)
					cylinderObject = new CylinderLazyFinder().Get(IDSystem, IDCylinder);
				return cylinderObject;
			}
		}
		#endregion
		#region ckey
		private int ckey;
		private CKey ckeyObject;
		public int IDCKey
		{
			get { return ckey; }
			set
			{
				if (ckey == value)
					return;
				ckey = value;
				ckeyObject = null;
				Changed("IDCKey");
				Changed("CKey");
			}
		}
		public CKey CKey
		{
			get
			{
				if (ckeyObject == null)
					ckeyObject = new CKeyLazyFinder().Get(IDSystem, IDCKey);
				return ckeyObject;
			}
		}
		#endregion
		#region electronicKey
		private int electronicKey;
		private ElectronicKey electronicKeyObject;
		public int IDElectronicKey
		{
			get { return electronicKey; }
			set
			{
				if (electronicKey == value)
					return;
				electronicKey = value;
				electronicKeyObject = null;
				Changed("IDElectronicKey");
				Changed("ElectronicKey");
			}
		}
		public ElectronicKey ElectronicKey
		{
			get
			{
				if (electronicKeyObject == null)
					electronicKeyObject = new ElectronicKeyLazyFinder().Get(IDSystem, IDElectronicKey);
				return electronicKeyObject;
			}
		}
		#endregion
		#region keyHolder
		private int keyHolder;
		/// <summary>
		/// Person is the type behind the key holder. It follows the same resolve-and-cache pattern
		/// as the cylinder, with PersonLazyFinder doing the lookup.
		/// </summary>
		private Person keyHolderObject;
		public int IDKeyHolder
		{
			get { return keyHolder; }
			set
			{
				if (keyHolder == value)
					return;
				keyHolder = value;
				keyHolderObject = null;
				Changed("IDKeyHolder");
				Changed("KeyHolder");
			}
		}
		public Person KeyHolder
		{
			get
			{
				if (keyHolderObject == null)
					keyHolderObject = new PersonLazyFinder().Get(IDSystem, IDKeyHolder);
				return keyHolderObject;
			}
		}
		#endregion
		#region dateTime
		/// <summary>
		/// DateTime.MinValue serves as the "not set" start value, and the setter only notifies on a
		/// real change.
		/// </summary>
		private DateTime dateTime = DateTime.MinValue;
		public DateTime DateTime
		{
			get { return dateTime; }
			set
			{
				if (dateTime == value)
					return;
				dateTime = value;
				Changed("DateTime");
			}
		}
		#endregion
		#region command
		private byte command;
		public byte Command
		{
			get { return command; }
			set
			{
				// Unlike the ID and DateTime setters, Command, CommandResult and CylinderSide
				// update silently, with no Changed call, so bound views won't refresh when only
				// these change.
				if (command == value)
					return;
				command = value;
			}
		}
		#endregion
		#region commandResult
		private byte commandResult;
		public byte CommandResult
		{
			get { return commandResult; }
			set
			{
				if (commandResult == value)
					return;
				commandResult = value;
			}
		}
		#endregion
		#region cylinderSide
		/// <summary>
		/// Starts at 1, not 0, so a new entry reports side 1 until a value is assigned.
		/// </summary>
		private byte cylinderSide = 1;
		public byte CylinderSide
		{
			get { return cylinderSide; }
			set
			{
				if (cylinderSide == value)
					return;
				cylinderSide = value;
			}
		}
		#endregion
		#endregion
	}
}
