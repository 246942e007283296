/*
 * Builds a one-line log identity for a mechanical key handed to a person. It starts with the
 * person number and complete name, followed by a key ID built from the key's system number, Name
 * and Marking.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;
using System;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandOutMechanicalKeyCustomIDGenerator
    {
        public HandOutMechanicalKeyCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(MechanicalKey mechanicalKey, Person person)
        {
            string generatedID = "";

            generatedID += "Person Number: " + person.Number + ", ";

            generatedID += "Person Name: ";
            generatedID += new PersonUtils().GetPersonCompleteName(person);
            generatedID += ", ";

            // Unlike the CLIQ generators, this uses no AACode or F-code. The system is looked up
            // by IDSystem through ServiceLocator and must exist, because SystemNumber is read from
            // the result directly.
            LogBusinessMechanicalEntityIDInformation keyinfo = new LogBusinessMechanicalEntityIDInformation(ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(mechanicalKey.IDSystem).SystemNumber, mechanicalKey.Name, mechanicalKey.Marking);
            generatedID += "Key ID: ";
            string cliqInfoText = keyinfo.ToString();
            // Applies the same flattening as the CLIQ generators, removing the label and the line
            // breaks from the key information text.
            cliqInfoText = cliqInfoText.Replace("Security Level: ", "");
            cliqInfoText = cliqInfoText.Replace(Environment.NewLine, "");
            generatedID += cliqInfoText;

            return generatedID;
        }
    }
}
