/*
 * Composite key for remote-list rows, made of an item type and a numeric ID. CompareTo orders
 * first by type and then by ID, which lets rows of different kinds sit together in sorted
 * collections.
 */
using System;

namespace ElvoTor.DataModel.Lists.RemoteList
{
	public class RemoteListItemID : IComparable
	{
		#region Ctor
		public RemoteListItemID(RemoteListItemType itemType, int id)
		{
			ItemType = itemType;
			ID = id;
		}
		#endregion

		#region Properties
		#region itemType
		private RemoteListItemType itemType;
		public RemoteListItemType ItemType
		{
			get { return itemType; }
			set { itemType = value; }
		}
		#endregion
		#region id
		private int id;
		public int ID
		{
			get { return id; }
			set { id = value; }
		}
		#endregion
		#endregion

		#region Methods
		/// <summary>
		/// Null sorts before any key, so the method returns 1 for it. Any other type fails the cast
		/// with InvalidCastException. For the same type the IDs decide, so (Controller, 5) against
		/// (Controller, 7) gives -1. For different types the enum values decide, whatever the IDs
		/// are.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;
			RemoteListItemID other = (RemoteListItemID)obj;
			if (ItemType == other.ItemType)
				if (ID == other.ID)
					return 0;
			if (ItemType == other.ItemType)
				if (ID < other.ID)
					return -1;
				else
					return 1;
			if (ItemType < other.ItemType)
				return -1;
			return 1;
		}
		#endregion
	}
}
