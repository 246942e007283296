using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using ElvoTor.CLIQApi.AA;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Finds the USB devices that the system shows on a COM port. While a last COM port is kept
    /// in the configuration, only that port is looked at.
    /// </summary>
    public class LocalPDAutodetector
    {
        /// <summary>
        /// Speed the autodetection talks at (that of LocalPDAutodetectorSerialPort)
        /// </summary>
        private const int _AUTODETECTION_SPEED = 9600;

        /// <summary>
        /// The devices found, in the order the system lists them; null when the devices cannot be
        /// listed.
        /// </summary>
        public List<CLIQAPIAutodetectedLocalPDInformation> GetConnectedUSBDevicesInCOMPort(CLIQAPILocalPDAutodetectionCriteria criteria)
        {
            try
            {
                string lastCOMPort = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration().Other.LastCOMPort;
                var portPattern = new Regex(@"\((" + CommunicationPort.SERIAL_PORT_NAME_BASE + @"(\d+))\)");
                var devices = new List<CLIQAPIAutodetectedLocalPDInformation>();

                using (var searcher = new ManagementObjectSearcher("SELECT Name, PNPDeviceID FROM Win32_PnPEntity WHERE Name LIKE '%(" + CommunicationPort.SERIAL_PORT_NAME_BASE + "%'"))
                {
                    foreach (ManagementBaseObject device in searcher.Get())
                    {
                        string deviceID = device["PNPDeviceID"] as string;
                        Match port = portPattern.Match(device["Name"] as string ?? "");

                        if (deviceID == null || !deviceID.StartsWith("USB", StringComparison.OrdinalIgnoreCase) || !port.Success)
                        {
                            continue;
                        }

                        if (!string.IsNullOrEmpty(lastCOMPort) && port.Groups[1].Value != lastCOMPort)
                        {
                            continue;
                        }

                        devices.Add(new CLIQAPIAutodetectedLocalPDInformation
                        {
                            ComPortNumber = int.Parse(port.Groups[2].Value),
                            ComPortSpeed = _AUTODETECTION_SPEED
                        });
                    }
                }

                return devices;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
