/*
 * Holds the port, identity and session-key settings that the information part fetches from the
 * service locator and reads when it builds the read-element-identity command.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;


namespace ElvoTor.CLIQApi.Parts
{
	public class CLIQAPISettings : ICLIQAPISettings
	{
		/// <summary>
		/// Defaults are port and speed zero, no AA company, an empty authenticated MKS, and a
		/// software identity of CSoftware, group 1 and UID 1. The key properties stay null until
		/// assigned.
		/// </summary>
		public CLIQAPISettings()
		{
			this.ComPort = 0;
			this.ComSpeed = 0;

			this.AACompany = CLIQAPIAACompany.None;
			this.AuthenticatedMKS = "";
			this.SoftwareFCode = CLIQAPIFCode.CSoftware;
			this.SoftwareGroup = 1;
			this.SoftwareUID = 1;

			this.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
		}

		#region Properties

		public int ComPort { get ; set; }
		
		public int ComSpeed { get; set; }

		public CLIQAPIAACompany AACompany { get; set; }

		/// <summary>
		/// Passed with AACompany to CompleteMKS when the identity command is built.
		/// </summary>
		public string AuthenticatedMKS { get; set; }

		public CLIQAPIFCode SoftwareFCode { get; set; }
		
		public int SoftwareGroup { get; set; }

		public int SoftwareUID { get; set; }

		public ProtectedBytes SessionKeyA2 { get; set; }
		public ProtectedBytes SessionKeyA2PortKey { get; set; }

		public ProtectedBytes SessionKeyA3 { get; set; }
		
		public int IDAuthenticatedSystemKey { get; set; }

		public ProtectedBytes Ksys { get; set; }
		public ProtectedBytes KsysPortKey { get; set; }

		public CLIQAPIEncryptionMethod EncryptionMethod { get; set; }

		#endregion
	}
}
