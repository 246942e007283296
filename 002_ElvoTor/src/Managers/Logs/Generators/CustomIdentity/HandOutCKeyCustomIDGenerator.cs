/*
 * Builds a one-line log identity for a CKey handed to a user. It starts with the user's name,
 * followed by a key ID. The key ID is built from the configured AACode, the number of the key's
 * system, the CKey F-code, and the key's CLIQ group and UID.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;
using System;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessDataModel;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandOutCKeyCustomIDGenerator
    {
        public HandOutCKeyCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(CKey cKey, User user)
        {
            string generatedID = "User: ";

            generatedID += user.Name;
            generatedID += ", ";

            // Both lookups go through ServiceLocator.Current, so the configuration and systems
            // services must be registered. GetSystemByID must also find the key's IDSystem,
            // because SystemNumber is read straight from its result.
            AACode aacode = ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode();
            string systemnumber = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(cKey.IDSystem).SystemNumber;
            LogBusinessCLIQEntityIDInformation cliqInfo = new LogBusinessCLIQEntityIDInformation(aacode.ToLogBusiness(), systemnumber, LogBusinessEntityFCode.CKey, cKey.CLIQGroup, cKey.CLIQUID);
            generatedID += "Key ID: ";
            string cliqInfoText = cliqInfo.ToString();
            // Flattens the CLIQ ID's text by removing the "Security Level: " label and every line
            // break, so the values run together on one line.
            cliqInfoText = cliqInfoText.Replace("Security Level: ", "");
            cliqInfoText = cliqInfoText.Replace(Environment.NewLine, "");
            generatedID += cliqInfoText;

            return generatedID;
        }
    }
}
