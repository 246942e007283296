/*
 * Builds a one-line log identity for an electronic key handed to a person. It starts with the
 * person number and complete name, followed by a key ID. The key ID is built from the configured
 * AACode, the key's system number, an F-code, and the key's CLIQ group and UID.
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
    public class HandOutElectronicKeyCustomIDGenerator
    {
        public HandOutElectronicKeyCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(ElectronicKey electronicKey, Person person)
        {
            string generatedID = "";

            // Unlike the employee and visitor generators, this adds the comma even when Number is
            // empty, giving "Person Number: , Person Name: " plus the name.
            generatedID += "Person Number: " + person.Number + ", ";

            generatedID += "Person Name: ";
            generatedID += new PersonUtils().GetPersonCompleteName(person);
            generatedID += ", ";

            AACode aacode = ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode();
            // GetSystemByID must resolve IDSystem, because SystemNumber is read directly from its
            // result.
            string systemnumber = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(electronicKey.IDSystem).SystemNumber;
            // Only CLIQAPIFCode.DynamicKey maps to the dynamic-key F-code. Any other CLIQFCode
            // value is logged as NormalKey.
            LogBusinessEntityFCode fcode = LogBusinessEntityFCode.NormalKey;

            if(electronicKey.CLIQFCode == CLIQAPIFCode.DynamicKey)
            {
                fcode = LogBusinessEntityFCode.DynamicKey;
            }

            LogBusinessCLIQEntityIDInformation cliqInfo = new LogBusinessCLIQEntityIDInformation(aacode.ToLogBusiness(), systemnumber, fcode, electronicKey.CLIQGroup, electronicKey.CLIQUID);
            generatedID += "Key ID: ";
            string cliqInfoText = cliqInfo.ToString();
            // Removes the "Security Level: " label and all line breaks, so the key ID stays on the
            // same line as the person fields.
            cliqInfoText = cliqInfoText.Replace("Security Level: ", "");
            cliqInfoText = cliqInfoText.Replace(Environment.NewLine, "");
            generatedID += cliqInfoText;

            return generatedID;
        }
    }
}
