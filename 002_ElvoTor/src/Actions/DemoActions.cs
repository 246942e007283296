/*
 * Builds CLIQ API identity objects for the master C-key of the first system returned by the
 * systems service. Both methods resolve the C-key, systems and configuration services through the
 * service locator. They read the master key's group and UID and combine them with the configured
 * AA code and the system number. The extended variant fills the same five fields and then adds
 * fixed authentication, mode, programming-mode and time-zone values.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Parameters;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Properties.Other;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
namespace ElvoTor.Actions
{
    public class DemoActions : ActionsBase, IDemoActions
    {
        #region Constructor
        public DemoActions()
        {
        }
        #endregion

        #region Methods
        public CLIQAPIElementIdentity GetMasterCKeyElementIdentity()
        {
            var cliqApiElementIdentity = new CLIQAPIElementIdentity();

            var cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            var systemsService = ServiceLocator.Current.GetService<ISystemsService>();

            // GetSystems is read here and again below for MKS, and both reads take entry 0, so the
            // master key and the system number always come from the same first system.
            CKey masterCKey = cKeysService.GetCurrentMasterCKey(systemsService.GetSystems()[0].ID);

            var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            // The numeric AA code from the configuration is cast straight to the CLIQAPIAACompany
            // enum.
            cliqApiElementIdentity.AACompany = (CLIQAPIAACompany)configurationService.Configuration.AACode.Value;
            // The identity is always labelled as a level-3 C-key, whatever key the service
            // returned.
            cliqApiElementIdentity.FCode = CLIQAPIFCode.Level3CKey;
            cliqApiElementIdentity.MKS = systemsService.GetSystems()[0].SystemNumber;
            cliqApiElementIdentity.Group = masterCKey.CLIQGroup;
            cliqApiElementIdentity.UID = masterCKey.CLIQUID;

            return cliqApiElementIdentity;
        }

        public CLIQAPIElementIdentityExtended GetMasterCKeyElementIdentityExtended()
        {
            var cliqApiElementIdentityExtended = new CLIQAPIElementIdentityExtended();

            var cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            var systemsService = ServiceLocator.Current.GetService<ISystemsService>();

            // Same lookup as in GetMasterCKeyElementIdentity: the master key of the system at
            // index 0.
            CKey masterCKey = cKeysService.GetCurrentMasterCKey(systemsService.GetSystems()[0].ID);

            var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            cliqApiElementIdentityExtended.AACompany = (CLIQAPIAACompany)configurationService.Configuration.AACode.Value;
            cliqApiElementIdentityExtended.FCode = CLIQAPIFCode.Level3CKey;
            cliqApiElementIdentityExtended.MKS = systemsService.GetSystems()[0].SystemNumber;
            cliqApiElementIdentityExtended.Group = masterCKey.CLIQGroup;
            cliqApiElementIdentityExtended.UID = masterCKey.CLIQUID;
            // Beyond the basic identity, the extended one reports the key as not authenticated, in
            // functional programming mode, with a time-zone offset of 0 and a Mode of 4.
            cliqApiElementIdentityExtended.AuthenticationStatus = CLIQAPIAuthenticationStatus.NotAuthenticated;
            cliqApiElementIdentityExtended.Mode = 4;
            cliqApiElementIdentityExtended.ProgrammingMode = CLIQAPIProgrammingMode.Functional;
            cliqApiElementIdentityExtended.TimeZoneOffset = 0;

            return cliqApiElementIdentityExtended;
        }


        #endregion
    }
}
