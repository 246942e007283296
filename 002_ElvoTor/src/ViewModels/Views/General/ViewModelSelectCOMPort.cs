/*
 * Shows the serial ports found on the local machine and lets the user pick one.
 * DeferredConstructor creates the commands, then fills PortList from a WMI query and preselects an
 * entry, then shows the close button. Confirmation turns the chosen device name into a short port
 * name, saves it in the configuration as LastCOMPort, and hands it on as a
 * ComPortSelectedParameter. On the next open, LoadPorts uses that saved name to preselect the same
 * port. Cancel hands on a Canceled result instead.
 */
namespace ElvoTor.ViewModels.Views.General
{
    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Windows.Input;
    using ElvoTor.DataModel;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.Parameters.General;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Types.Confirmation;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;

    public class ViewModelSelectCOMPort : ViewModelBase
    {
        private ICommand confirmationCommand;
        /// <summary>
        /// Starts empty, and stays empty if no port is found, which Confirmation treats as nothing
        /// to confirm.
        /// </summary>
        private string selectedport = "";
        private string message = "";
        private List<string> ports = new List<string>();

        public ViewModelSelectCOMPort()
        {
        }

        /// <summary>
        /// LoadPorts must run before LoadDefaultValues does anything that depends on the list, and
        /// the commands exist before any port is selected.
        /// </summary>
        public override void DeferredConstructor()
        {
            this.CreateCommands();
            this.LoadPorts();
            this.LoadDefaultValues();
        }

        public ICommand ConfirmationCommand
        {
            get
            {
                return this.confirmationCommand;
            }

            set
            {
                this.confirmationCommand = value;
            }
        }

        public string MessageText
        {
            get
            {
                return this.message;
            }
        }

        public string SelectedPort
        {
            get
            {
                return this.selectedport;
            }

            set
            {
                this.selectedport = value;
                this.Changed(() => this.SelectedPort);
            }
        }

        public List<string> PortList
        {
            get
            {
                return this.ports;
            }

            set
            {
                this.ports = value;
                this.Changed(() => this.PortList);
            }
        }

        /// <summary>
        /// Asks WMI for Plug and Play devices of one fixed device class and keeps each device name
        /// that contains "COM".
        /// </summary>
        private void LoadPorts()
        {
            // Set on the field directly, so no change notification is raised for MessageText.
            this.message = this.LanguageManager["USBPRO_MSG_NO_PORT_ASK"];

            ConnectionOptions options = this.GetConnectionOptions();
            ManagementScope scope = this.GetManagementScope(Environment.MachineName, options, @"\root\CIMV2");
            // The device class is fixed by its GUID, so only devices registered under that class
            // are listed.
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4D36E978-E325-11CE-BFC1-08002BE10318}\"");

            using (var searcher = new ManagementObjectSearcher(scope, query))
            {
                string sender = null;
                using (ManagementObjectCollection queryCollection = searcher.Get())
                {
                    foreach (ManagementObject m in queryCollection)
                    {
                        if (m != null)
                        {
                            object queryCollectionName = m["Name"];
                            if (queryCollectionName != null)
                            {
                                sender = queryCollectionName.ToString();
                                if (sender.Contains("COM"))
                                {
                                    // Names are added to the existing list in place, so PortList's
                                    // setter and its change notification are not used here.
                                    this.PortList.Add(sender);
                                }
                            }
                        }
                    }
                }
            }

            Configuration config = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
            // The saved value is the short port name, e.g. "COM3", while the list holds full
            // device names, so the list entry containing the saved name is selected.
            if (config.Other.LastCOMPort != "")
            {
                if (this.PortList.Exists(c => c.Contains(config.Other.LastCOMPort)))
                {
                    // The bracketed match is tried first because a plain Contains on "COM3" would
                    // also match "COM30". The plain match is only the fallback.
                    this.SelectedPort = this.PortList.Find(c => c.Contains("(" + config.Other.LastCOMPort + ")")) ?? this.PortList.Find(c => c.Contains(config.Other.LastCOMPort));
                    return;
                }
            }

            // With no saved port, or none that matches, the first entry is selected; with an empty
            // list SelectedPort stays "".
            if (this.PortList.Count > 0)
            {
                this.SelectedPort = this.PortList[0];
            }
        }

        private void LoadDefaultValues()
        {
            this.CloseVisible = true;
        }

        private void CreateCommands()
        {
            this.ConfirmationCommand = new RelayCommand(this.Confirmation, null);
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.CloseViewCommand = new RelayCommand(this.Cancel, null);
        }

        private void Confirmation(object o)
        {
            // Nothing happens when no entry is selected or the entry has no "COM" in it.
            if (string.IsNullOrEmpty(this.SelectedPort) || this.SelectedPort.IndexOf("COM") < 0)
            {
                return;
            }

            // Takes the text from "COM" onward and blanks out the brackets, so "USB Serial Port
            // (COM3)" becomes "COM3 " and, after Trim, "COM3".
            string string_portNumber = this.SelectedPort.Substring(this.SelectedPort.IndexOf("COM")).Replace(')', ' ').Replace('(', ' ').Trim();
            Configuration config = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
            // Saved before the view closes, so the next LoadPorts can preselect this port.
            config.Other.LastCOMPort = string_portNumber;
            ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(config);

            this.ParameterManager.AddParameter(new ComPortSelectedParameter(string_portNumber));
            this.ViewManager.CloseView(this.ViewID);
        }

        private void Cancel(object o)
        {
            this.ParameterManager.AddParameter(new ConfirmationWordResultParameter(ConfirmationResultType.Canceled));
            this.ViewManager.CloseView(this.ViewID);
        }

        private ConnectionOptions GetConnectionOptions()
        {
            return new ConnectionOptions()
            {
                Impersonation = ImpersonationLevel.Impersonate,
                Authentication = AuthenticationLevel.Default,
                EnablePrivileges = true,
            };
        }

        /// <summary>
        /// Builds a path of the form \\machine\namespace and connects the scope before returning
        /// it, so a connection failure shows up here rather than in the query.
        /// </summary>
        private ManagementScope GetManagementScope(string ip, ConnectionOptions options, string subNameSpace)
        {
            ManagementScope scope = new ManagementScope()
            {
                Path = new ManagementPath(@"\\" + ip + subNameSpace),
                Options = options,
            };

            scope.Connect();

            return scope;
        }
    }
}
