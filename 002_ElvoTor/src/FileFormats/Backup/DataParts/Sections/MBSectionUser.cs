/*
 * Carries one user, with its configurations, column settings and rights, through a backup and
 * back. GetData reads a stored User, its password hash and rights, and for a supervisor an
 * encrypted supervisor password kept as hex text; the nested MBSectionUserConfigurations and
 * MBSectionUserColumns fill themselves from the same user. SaveData recreates the user under the
 * target system ID and restores the hash, then either the rights or a supervisor password file
 * entry. Only after that do the nested sections save, since they receive the created user.
 * SaveDemoData follows the same order through the demo path of UsersService.
 */
using System.Windows;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Types.User;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Users;
using ElvoTor.ViewModels.Views.Users;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionUser : MBDataPart
	{
		private int _IDSystem;
		private int _ID;
		private int _IDEmployee;
		private string _Name;
		private byte _Role;
		private byte _Status;
		private string _Notes;
		private string _Language;
		private int _IDCKey;
		/// <summary>
		/// Raw rights block that defaults to 80 zero bytes. GetData replaces it with the output of
		/// UserRightsParser.DataToRaw.
		/// </summary>
		private byte[] _UserRights;
		private string _PasswordHash;
		private string _Password;

		private MBSectionUserConfigurations _UserConfigurations;
		private MBSectionUserColumns _UserColumns;


		public MBSectionUser()
		{
			IDSystem = 0;
			ID = 0;
			IDEmployee = 0;
			Name = "";
			Role = 0;
			Status = 0;
			Notes = "";
			Language = "";
			IDCKey = 0;

			PasswordHash = "";
			Password = "";

			UserConfigurations = new MBSectionUserConfigurations();
			UserColumns = new MBSectionUserColumns();

			UserRights = new byte[80];
		}


		public int IDSystem
		{
			get { return _IDSystem; }
			set { _IDSystem = value; }
		}

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public int IDEmployee
		{
			get { return _IDEmployee; }
			set { _IDEmployee = value; }
		}

		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public byte Role
		{
			get { return _Role; }
			set { _Role = value; }
		}

		public byte Status
		{
			get { return _Status; }
			set { _Status = value; }
		}

		public string Notes
		{
			get { return _Notes; }
			set { _Notes = value; }
		}

		public string Language
		{
			get { return _Language; }
			set { _Language = value; }
		}

		public int IDCKey
		{
			get { return _IDCKey; }
			set { _IDCKey = value; }
		}

		public byte[] UserRights
		{
			get { return _UserRights; }
			set { _UserRights = value; }
		}

		public string PasswordHash
		{
			get { return _PasswordHash; }
			set { _PasswordHash = value; }
		}

		public string Password
		{
			get { return _Password; }
			set { _Password = value; }
		}

		public MBSectionUserConfigurations UserConfigurations
		{
			get { return _UserConfigurations; }
			set { _UserConfigurations = value; }
		}

		public MBSectionUserColumns UserColumns
		{
			get { return _UserColumns; }
			set { _UserColumns = value; }
		}


		public void GetData(MBContext context, User user)
		{
			IDSystem = user.IDSystem;
			ID = user.ID;
			IDEmployee = user.IDEmployee;
			Name = user.Name;
			Role = (byte)user.Role;
			Status = (byte)user.Status;
			Notes = user.Notes;
			Language = user.Language;
			IDCKey = user.IDCKey;

			// The stored hash is carried over as-is, so a restore sets the same password without
			// knowing it.
			PasswordHash = UsersTransceiver.GetUserPassword(user);

			// Only supervisors get a Password. A null result from
			// EncryptSupervisorPasswordForBackup is stored as an empty string, which SaveData
			// treats as no password.
			if (user.Role == UserRole.Supervisor)
			{
				SupervisorPasswordFileManager supervisorPasswordFiles = new SupervisorPasswordFileManager();

				byte[] pass = supervisorPasswordFiles.EncryptSupervisorPasswordForBackup(user.IDSystem);
				if (pass != null)
				{
					Password = HexadecimalUtils.ByteArrayToHexadecimal(pass);
				}
				else
				{
					Password = "";
				}
			}

			UserConfigurations.GetData(context, user);
			UserColumns.GetData(context, user);
			UserRights = UserRightsParser.DataToRaw(UsersService.GetUserRights(user.ID, user.Role));
		}

		/// <summary>
		/// idSystem is the system the user is restored into. The IDSystem read from the backup is
		/// used only to locate that system's entry in the backup's system list.
		/// </summary>
		public void SaveData(MBContext context, int idSystem)
		{
			User user = new User();
			user.IDSystem = idSystem;
			user.ID = ID;
			user.IDEmployee = IDEmployee;
			user.Name = Name;
			user.Role = (UserRole)Role;
			user.Status = (UserStatus)Status;
			user.Notes = Notes;
			user.Language = Language;
			user.IDCKey = IDCKey;

			UsersTransceiver.CreateUser(user);
			UsersTransceiver.SetUserPassword(user, new ProtectedString(PasswordHash));

			UserRightItems rights = new UserRightItems();
			// Rights are decoded from the raw block and saved only for non-supervisors.
			if (user.Role != UserRole.Supervisor)
			{
				UserRightsParser.RawToData(UserRights, user.ID, user.Role, ref rights);
				UsersService.SetUserRights(ID, rights);
			}


			if (user.Role == UserRole.Supervisor)
			{
				SupervisorPasswordFileManager supervisorPasswordFiles = new SupervisorPasswordFileManager();

				if (Password.Length > 0)
				{
					byte[] adminPassword = HexadecimalUtils.HexadecimalToByteArray(Password);
					int idSystemIndex = -1;

					// Picks the backup system entry that supplies the system number. In a full
					// backup it is the entry whose ID equals the backed-up IDSystem; for example,
					// IDs [7, 12] with IDSystem 12 give index 1. In a single-system backup it is
					// always the first entry. If no entry matches, no supervisor info is added.
					if (context.BackupType == ManagerBackupType.Full)
					{
						idSystemIndex = GetSystemIndexWithID(context, IDSystem);
					}
					if (context.BackupType == ManagerBackupType.System)
					{
						idSystemIndex = 0;
					}

					if (idSystemIndex != -1)
					{
						// The password is decrypted from its backup form and registered under the
						// new idSystem, together with the backed-up system number and the user's
						// name.
						supervisorPasswordFiles.AddSupervisorInfo(idSystem, context.Data.Systems.Systems[idSystemIndex].SystemNumber, user.Name, supervisorPasswordFiles.DecryptSupervisorPasswordFromBackup(adminPassword));
					}
				}
			}

			UserConfigurations.SaveData(context, user);
			UserColumns.SaveData(context, user);
		}

		/// <summary>
		/// Marks UsersService data as loaded before adding the user through AddDemoUser, then sets
		/// the hash. No supervisor password file entry is written on this path.
		/// </summary>
		public void SaveDemoData(MBContext context, int idSystem)
		{
			UsersService.DataLoaded = true;

			User user = new User
			{
				IDSystem = idSystem,
				ID = ID,
				IDEmployee = IDEmployee,
				Name = Name,
				Role = (UserRole)Role,
				Status = (UserStatus)Status,
				Notes = Notes,
                Language = Language,
				IDCKey = IDCKey
			};

			UsersService.AddDemoUser(user);

            UsersTransceiver.SetUserPassword(user, new ProtectedString(PasswordHash));

            UserRightItems rights = new UserRightItems();
			if (rights.Items.Count != 0)
			{
				UserRightsParser.RawToData(UserRights, user.ID, user.Role, ref rights);
                UsersService.SetUserRights(ID, rights);
			}

			UserConfigurations.SaveDemoData(context, user);
			UserColumns.SaveDemoData(context, user);
		}

		/// <summary>
		/// Linear search of the backup's system list. It returns the index of the first entry with
		/// the given ID, or -1 when none matches, including when the list is empty.
		/// </summary>
		private int GetSystemIndexWithID(MBContext context, int id)
		{
			int n = context.Data.Systems.Systems.Count;
			for (int i = 0; i < n; i++)
			{
				if (context.Data.Systems.Systems[i].ID == id)
				{
					return i;
				}
			}

			return -1;
		}
	}
}
