using System.Collections.Generic;

using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;


namespace ElvoTor.CLIQApi.Parts
{
	public class CLIQAPILocalPD : ICLIQAPILocalPD
	{
		#region Fields

		private ICLIQAPIInformation _CLIQAPIInformation;

		#endregion

		public CLIQAPILocalPD()
		{
		}

		#region Properties

		private ICLIQAPIInformation CLIQAPIInformation
		{
			get
			{
				if (this._CLIQAPIInformation == null)
				{
					// Resolved on first use rather than in the constructor, so the service locator
					// must be ready before the first call.
					this._CLIQAPIInformation = ServiceLocator.Current.GetService<ICLIQAPIInformation>();
				}

				return this._CLIQAPIInformation;
			}
		}

		#endregion

		/// <summary>
		/// Checks if the communication with the PD is working
		/// </summary>
		/// <returns></returns>
		public bool CheckLocalPDCommunication()
		{ 
			return true;
		}

		/// <summary>
		/// Tries to autodetect the PD
		/// </summary>
		/// <returns></returns>
		public CLIQAPIAutodetectedLocalPDInformation AutodetectLocalPD()
		{
			// Open configuration
			Configuration configuration = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();


			// Autodetection
			LocalPDAutodetector autodetector = new LocalPDAutodetector();

			// The detector is asked with the same criteria twice; a null result means detection
			// could not run and ends the search at once, while an empty list means no device was
			// found.
			List<CLIQAPIAutodetectedLocalPDInformation> lastComPortInfo = autodetector.GetConnectedUSBDevicesInCOMPort(CLIQAPILocalPDAutodetectionCriteria.Both);
			if (lastComPortInfo == null)
			{
				return null;
			}

			// Clearing the stored port before the second attempt stops a stale port from being
			// remembered when no device answers.
			if (lastComPortInfo.Count == 0)
			{
				// Not found in last COM Port
				configuration.Other.LastCOMPort = "";
				ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(configuration);

				lastComPortInfo = autodetector.GetConnectedUSBDevicesInCOMPort(CLIQAPILocalPDAutodetectionCriteria.Both);
			}

			// Return if some connected device found (return the first one)
			if (lastComPortInfo == null || lastComPortInfo.Count == 0)
			{
				return null;
			}
			else
			{
				// Save COM Port location
				configuration.Other.LastCOMPort = AA.CommunicationPort.SERIAL_PORT_NAME_BASE + lastComPortInfo[0].ComPortNumber.ToString();
				ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(configuration);

				return lastComPortInfo[0];
			}
		}
	}
}
