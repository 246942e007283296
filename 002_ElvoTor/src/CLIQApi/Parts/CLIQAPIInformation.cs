using System;

using ElvoTor.CLIQApi.CLIQAPICommands.Information;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Utils.DependencyInjection;


namespace ElvoTor.CLIQApi.Parts
{
	public class CLIQAPIInformation : ICLIQAPIInformation
	{
		#region Fields

		private ICLIQAPISettings _CLIQAPISettings;

		#endregion

		public CLIQAPIInformation()
		{
		}

		#region Properties

		private ICLIQAPISettings CLIQAPISettings
		{
			get
			{
				if (this._CLIQAPISettings == null)
				{
					this._CLIQAPISettings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
				}

				return this._CLIQAPISettings;
			}
		}

		#endregion

		/// <summary>
		/// Reads the element identity
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public CLIQAPIElementIdentity ReadElementIdentity(CLIQAPIPDPort pdPort)
		{
			// The short identity is a copy of five fields from the extended read; a null read
			// gives null here too.
			CLIQAPIElementIdentityExtended elementIdentityExtended = this.ReadElementIdentityExtended(pdPort);

			if(elementIdentityExtended==null)
			{
				return null;
			}
			else
			{
				return new CLIQAPIElementIdentity
				{
					AACompany = elementIdentityExtended.AACompany,
					MKS = elementIdentityExtended.MKS,
					FCode = elementIdentityExtended.FCode,
					Group = elementIdentityExtended.Group,
					UID = elementIdentityExtended.UID
				};
				
			}
		}

		/// <summary>
		/// Reads the element identity extended
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public CLIQAPIElementIdentityExtended ReadElementIdentityExtended(CLIQAPIPDPort pdPort)
		{
			CLIQAPIElementIdentityExtended result;

			//Create and send command 
			CLIQAPIReadElementIdentityCommand cliqApiReadElementIdentityCommand = new CLIQAPIReadElementIdentityCommand
			{
				AACompany = this.CLIQAPISettings.AACompany,
				MKS = new CLIQAPIMKSUtils().CompleteMKS(this.CLIQAPISettings.AuthenticatedMKS, this.CLIQAPISettings.AACompany),
				SoftwareFCode = this.CLIQAPISettings.SoftwareFCode,
				Group = this.CLIQAPISettings.SoftwareGroup,
				UID = this.CLIQAPISettings.SoftwareUID,
				DateTime = DateTime.Now
			};
			result = cliqApiReadElementIdentityCommand.Send(pdPort);

			// Return
			return result;

		}

		/// <summary>
		/// Checks if in the specified port there is an authenticated system key
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public bool IsElementAuthenticated(CLIQAPIPDPort pdPort)
		{
			// Check if system key
			if (pdPort == CLIQAPIPDPort.SystemKey)
			{
				return true;
			}


			// Read element identity extended
			CLIQAPIElementIdentityExtended elementIdentityExtended = this.ReadElementIdentityExtended(pdPort);

			// Return
			return (elementIdentityExtended != null && elementIdentityExtended.AuthenticationStatus == CLIQAPIAuthenticationStatus.Authenticated);
		}

		/// <summary>
		/// Reads the key list sizes
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public CLIQAPIReadKeyListSizes ReadKeyListSizes(CLIQAPIPDPort pdPort)
		{
			//Create and send command 
			CLIQAPIReadKeyListSizesCommand cliqApiReadKeyListSizesCommand = new CLIQAPIReadKeyListSizesCommand();
			return cliqApiReadKeyListSizesCommand.Send(pdPort);			
		
		}

		/// <summary>
		/// Reads the CKey list size
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public CLIQAPIReadCKeyListSizes ReadCKeyListSizes(CLIQAPIPDPort pdPort)
		{
			//Create and send command 
			CLIQAPIReadCKeyListSizesCommand cliqApiReadCKeyListSizesCommand = new CLIQAPIReadCKeyListSizesCommand();
			return cliqApiReadCKeyListSizesCommand.Send(pdPort);

		}

		/// <summary>
		/// Returns the firmware version
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public FirmwareVersion ReadFirmwareVersion(CLIQAPIPDPort pdPort)
		{
			// Create and send command 
			CLIQAPIGetFirmwareVersionCommand cliqApiGetFirmwareVersionCommand = new CLIQAPIGetFirmwareVersionCommand();
			return cliqApiGetFirmwareVersionCommand.Send(pdPort);			
		}

		/// <summary>
		/// Gets the firmware status
		/// </summary>
		/// <returns></returns>
		public CLIQAPIFirmwareStatus ReadFirmwareStatus(CLIQAPIPDPort pdPort)
		{
			// Create and send command 
			CLIQAPIGetFirmwareStatusCommand cliqApiGetFirmwareStatusCommand = new CLIQAPIGetFirmwareStatusCommand();
			return cliqApiGetFirmwareStatusCommand.Send(pdPort);

		}

		/// <summary>
		/// Request diagnostic information
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public int RequestDiagnosticInformation(CLIQAPIPDPort pdPort)
		{
			// Create and send command 
			CLIQAPIRequestDiagnosticInformationCommand cliqApiRequestDiagnosticInformationCommand = new CLIQAPIRequestDiagnosticInformationCommand();

			return cliqApiRequestDiagnosticInformationCommand.Send(pdPort);
		}

		/// <summary>
		/// Reads a LOAL
		/// </summary>
		/// <param name="pdPort"></param>
		/// <returns></returns>
		public CLIQAPIListInformation ReadLOAL(CLIQAPIPDPort pdPort, UInt16 index)
		{
			// Create and send command 
			CLIQAPIReadLOALCommand cliqApiReadLOALCommand = new CLIQAPIReadLOALCommand(index);
			return cliqApiReadLOALCommand.Send(pdPort);
		}
	}
}
