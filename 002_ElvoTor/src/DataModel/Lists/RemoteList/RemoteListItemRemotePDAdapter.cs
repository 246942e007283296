/*
 * Presents a RemotePD as a row of the remote list. Name and Marking write through to the wrapped
 * remote PD and save it with UpdateRemotePDCommand. LastHeartbeat and RemotePDStatus change only
 * the in-memory object. Every setter returns early on an unchanged value and otherwise raises
 * Changed for its property.
 */
using System;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.SubModel.RemotePDs;

namespace ElvoTor.DataModel.Lists.RemoteList
{
	public class RemoteListItemRemotePDAdapter : RemoteListItemAdapter
	{
		#region Ctor
		/// <summary>
		/// The key pairs RemotePD as the item type with remotePD.ID, and IDSystem is copied once
		/// here. If the remote PD's ID or IDSystem change later, the row keeps the values taken
		/// now.
		/// </summary>
		public RemoteListItemRemotePDAdapter(RemotePD remotePD)
		{
			this.remotePD = remotePD;
			IDSystem = remotePD.IDSystem;
			ID = new RemoteListItemID(RemoteListItemType.RemotePD, remotePD.ID);
		}
		#endregion

		#region Properties
		private RemotePD remotePD;
		public RemotePD UnderlyingRemotePD
		{
			get { return remotePD; }
		}
		public override string Name
		{
			get { return remotePD.Name; }
			set
			{
				if (remotePD.Name == value)
					return;
				remotePD.Name = value;
				// The write is saved immediately, so each edit of Name or Marking issues its own
				// update command before the notification goes out.
				new UpdateRemotePDCommand().Execute(remotePD);

				Changed("Name");
			}
		}
		public override string Marking
		{
			get { return remotePD.Marking; }
			set
			{
				if (remotePD.Marking == value)
					return;
				remotePD.Marking = value;
				new UpdateRemotePDCommand().Execute(remotePD);

				Changed("Marking");
			}
		}
		public override DateTime? LastHeartbeat
		{
			get { return remotePD.LastHeartbeat; }
			set
			{
				// Heartbeats only update the object and notify, with no save, so frequent
				// heartbeat updates trigger no update commands.
				if (remotePD.LastHeartbeat == value)
					return;
				remotePD.LastHeartbeat = value;
				Changed("LastHeartbeat");
			}
		}
		/// <summary>
		/// Maps the list's RemotePDStatus column onto remotePD.Status. Like the heartbeat, it is
		/// notified but not saved here.
		/// </summary>
		public override RemotePDStatus RemotePDStatus
		{
			get { return remotePD.Status; }
			set
			{
				if (remotePD.Status == value)
					return;
				remotePD.Status = value;
				Changed("RemotePDStatus");
			}
		}
		#endregion
	}
}
