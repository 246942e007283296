/*
 * One audit-trail entry for a key event. It stores IDs for the CKey, electronic key, cylinder and
 * remote PD, along with a timestamp and command bytes. An ID setter clears the matching cached
 * object and raises Changed for both the ID and the object. The object getter resolves the ID
 * lazily through a finder scoped to IDSystem and keeps the result until the ID changes.
 */
using System;

using ElvoTor.DataModel.Base;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.Lists.AuditTrailList
{
	public class KeyAuditTrailItem : SystemIndexedEntity<int>
	{
		#region Ctor
		public KeyAuditTrailItem()
		{

		}
		#endregion

		#region Properties
		#region ckey
		private int ckey;
		/// <summary>
		/// Holds the CKey resolved for IDCKey. It is null until first read and reset by the IDCKey
		/// setter.
		/// </summary>
		private CKey ckeyObject;
		public int IDCKey
		{
			get { return ckey; }
			set
			{
				// An unchanged value returns early, so repeated assignments neither clear the
				// cache nor fire notifications.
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
				// The first read calls CKeyLazyFinder with IDSystem and IDCKey. A null result is
				// not remembered, so the lookup runs again on the next read.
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
		#region cylinder
		private int cylinder;
		private Cylinder cylinderObject;
		public int IDCylinder
		{
			get { return cylinder; }
			set
			{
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
				if (cylinderObject == null)
					cylinderObject = new CylinderLazyFinder().Get(IDSystem, IDCylinder);
				return cylinderObject;
			}
		}
		#endregion
		#region remotePD
		private int remotePD;
		/// <summary>
		/// Cache for the remote PD that recorded the event. It follows the same rules as the other
		/// object caches: null until read, and cleared when IDRemotePD changes.
		/// </summary>
		private RemotePD remotePDObject;
		public int IDRemotePD
		{
			get { return remotePD; }
			set
			{
				if (remotePD == value)
					return;
				remotePD = value;
				remotePDObject = null;
				Changed("IDRemotePD");
				Changed("RemotePD");
			}
		}
		public RemotePD RemotePD
		{
			get
			{
				// Resolution goes through RemotePDLazyFinder with the same IDSystem scoping, so an
				// ID that belongs to another system will not be found here.
				if (remotePDObject == null)
					remotePDObject = new RemotePDLazyFinder().Get(IDSystem, IDRemotePD);
				return remotePDObject;
			}
		}
		#endregion
		#region dateTime
		/// <summary>
		/// Defaults to DateTime.MinValue, which marks an entry whose time was never set.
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
				// Command and CommandResult skip equal values but raise no Changed event, so a
				// change to either one alone is invisible to listeners.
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
		#endregion
	}
}
