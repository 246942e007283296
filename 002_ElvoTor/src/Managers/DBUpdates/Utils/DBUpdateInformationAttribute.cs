/*
 * Marks a class as a database update and gives it a numeric ID and a description. The manager
 * reads both to pick the pending updates and to record the applied ones.
 */
using System;

namespace ElvoTor.Managers.DBUpdates.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DBUpdateInformationAttribute : Attribute
    {
        public DBUpdateInformationAttribute(int DBUpdateNumberNeeded, string Description)
        {
            ID = DBUpdateNumberNeeded;
            // The this prefix is needed because the parameter shadows the property.
            this.Description = Description;
        }
        public int ID { get; private set; }
        public string Description { get; private set; }
    }
}
