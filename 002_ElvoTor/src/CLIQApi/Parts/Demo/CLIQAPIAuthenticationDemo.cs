/*
 * Demo authentication that checks a PIN or PUK against the values in ProgramContext.Current.Demo
 * without contacting a device. The port and kswid arguments are ignored, and indirect
 * authentication always reports Authenticated.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.Utils.Security;


namespace ElvoTor.CLIQApi.Parts.Demo
{
	public class CLIQAPIAuthenticationDemo : CLIQAPIAuthentication, ICLIQAPIAuthentication
	{
		#region Constructor

		public CLIQAPIAuthenticationDemo()
		{
		}

		#endregion

		public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK)
		{
			return this.AuthenticateCKeyInternal(pinOrPUK.GetData());
		}

		public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK, ProtectedBytes kswid)
		{
			return this.AuthenticateCKeyInternal(pinOrPUK.GetData());
		}

		public CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort)
		{
			return CLIQAPIIndirectAuthenticationResult.Authenticated;
		}

		/// <summary>
		/// Returns if the PIN or PUK are correct
		/// </summary>
		/// <param name="pinOrPUK"></param>
		/// <returns></returns>
		private CLIQAPICKeyAuthenticationResult AuthenticateCKeyInternal(string pinOrPUK)
		{
			// PIN
			if(pinOrPUK.Length==6)
			{
				// A six-character input is treated only as a PIN. A wrong value returns InvalidPIN
				// and is never tried as a PUK.
				if (pinOrPUK == ProgramContext.Current.Demo.CurrentCKeyPIN)
				{
					return CLIQAPICKeyAuthenticationResult.Authenticated;
				}
				else
				{
					return CLIQAPICKeyAuthenticationResult.InvalidPIN;
				}

			}

			// PUK
			if (pinOrPUK == ProgramContext.Current.Demo.CurrentCKeyPUK)
			{
				// Reached for any other length, including an empty string, which is then compared
				// against the demo PUK.
				return CLIQAPICKeyAuthenticationResult.Authenticated;
			}
			else
			{
				return CLIQAPICKeyAuthenticationResult.InvalidPUK;
			}

		}
	}
}
