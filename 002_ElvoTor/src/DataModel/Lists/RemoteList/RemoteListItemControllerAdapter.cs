/*
 * Presents a Controller as a row of the remote list. Name, Marking and LastHeartbeat read and
 * write the wrapped controller directly. Name and Marking also save the controller through
 * UpdateControllerCommand before raising Changed, whereas LastHeartbeat is only stored and
 * announced.
 */
using System;
using ElvoTor.Commands.Updates;

namespace ElvoTor.DataModel.Lists.RemoteList
{
	public class RemoteListItemControllerAdapter : RemoteListItemAdapter
	{
		#region Ctor
		/// <summary>
		/// IDSystem and ID are taken from the controller once, here. The row key pairs the
		/// Controller item type with controller.ID, so a controller and a remote PD that share a
		/// numeric ID still get different keys.
		/// </summary>
		public RemoteListItemControllerAdapter(Controller controller)
		{
			this.controller = controller;
			IDSystem = controller.IDSystem;
			ID = new RemoteListItemID(RemoteListItemType.Controller, controller.ID);
		}
		#endregion

		#region Properties
		private Controller controller;
		public Controller Underlyingcontroller
		{
			get { return controller; }
		}
		public override string Name
		{
			get { return controller.Name; }
			set
			{
				if (controller.Name == value)
					return;
				controller.Name = value;
				// The update command runs after the in-memory change and before Changed, so
				// listeners react only once the save call has returned. If Execute throws, the
				// controller keeps the new name but no notification is raised.
				new UpdateControllerCommand().Execute(controller);

				Changed("Name");
			}
		}
		public override string Marking
		{
			get { return controller.Marking; }
			set
			{
				if (controller.Marking == value)
					return;
				controller.Marking = value;
				new UpdateControllerCommand().Execute(controller);

				Changed("Marking");
			}
		}
		public override DateTime? LastHeartbeat
		{
			get { return controller.LastHeartbeat; }
			set
			{
				// A heartbeat change is written to the controller and announced but never saved,
				// because no update command runs here.
				if (controller.LastHeartbeat == value)
					return;
				controller.LastHeartbeat = value;
				Changed("LastHeartbeat");
			}
		}
		#endregion
	}
}
