/*
 * Common row shape for the remote list. Its keys are RemoteListItemID values, and it offers name,
 * connection status, marking, heartbeat, remote-PD status and IP address. Every property is
 * virtual, so the controller and remote-PD adapters can redirect some of them to the object they
 * wrap. Any property they leave alone keeps its value in this auto-property storage.
 */
using System;

using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Types.RemotePDs;

namespace ElvoTor.DataModel.Lists.RemoteList
{
	public class RemoteListItemAdapter : SystemIndexedEntity<RemoteListItemID>
	{
		#region Properties
		#region name
		public virtual string Name
		{
			get;
			set;
		} = "";
		#endregion
		#region status
		public virtual ConnectionStatus Status
		{
			get;
			set;
		}
		#endregion
		#region marking
		public virtual string Marking
		{
			get;
			set;
		} = "";
		#endregion
		#region lastHeartbeat
		/// <summary>
		/// Although the type is nullable, it starts as DateTime.MinValue rather than null, so code
		/// that tests only for null will treat a fresh row as having a heartbeat.
		/// </summary>
		public virtual DateTime? LastHeartbeat
		{
			get;
			set;
		} = DateTime.MinValue;
		#endregion
		#region RemotePDStatus
		public virtual RemotePDStatus RemotePDStatus
		{
			get;
			set;
		}
		#endregion
		#region IPAddress
		public virtual String IPAddress
		{
			get;
			set;
		} = "";
		#endregion
		#endregion
	}
}
