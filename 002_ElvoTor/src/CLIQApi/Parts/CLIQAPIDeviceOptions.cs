/*
 * Reads and writes a device's C-options over a PD port by building a command object and sending
 * it. Settings are resolved lazily once and then cached. A read passes SessionKeyA2 only when the
 * method is AES, while a write always passes SessionKeyA3.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.COptions;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.CLIQApi.Parts
{
    public class CLIQAPIDeviceOptions : CLIQAPIBase, ICLIQAPIDeviceOptions
    {
        private ICLIQAPISettings settings;

        private ICLIQAPISettings Settings => settings ?? (settings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        public CLIQAPICOptions ReadCOptions(CLIQAPIPDPort pdPort)
        {
            try
            {
                CLIQAPIReadCOptionsCommand readCOptionsCommand = null;

                // For any encryption method other than AES the command is built with a null key.
                if (Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    readCOptionsCommand = new CLIQAPIReadCOptionsCommand(Settings.SessionKeyA2);
                }

                else
                {
                    readCOptionsCommand = new CLIQAPIReadCOptionsCommand(null);
                }

                return readCOptionsCommand.Send(pdPort);
            }
            catch(Exception ex)
            {
                // Logged here, then rethrown unchanged to the caller.
                LogManager.LogException(ex);
                throw ex;
            }
        }

        public void WriteCOptions(CLIQAPIPDPort pdPort, CLIQAPICOptions cOptions)
        {
            // This method has no try/catch, so its failures reach the caller without being logged
            // here.
            var writeCOptions = new CLIQAPIWriteCOptionsCommand(cOptions.COptions, Settings.SessionKeyA3);
            writeCOptions.Send(pdPort);
        }
    }
}
