/*
 * Maps rows of a random modifier result set onto CLIQAPIRandomModifierInformation objects.
 * GenerateFieldIndexes stores the position of each column, found by name, and Read fetches the
 * values by those positions.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a random modifier result set so rows can be read by index.
    /// </summary>
    public class CLIQAPIRandomModifierInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDFile = -1;
        public int KeyModifier = -1;
        public int MAC = -1;

        public CLIQAPIRandomModifierInformationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Readiness is keyed on IDFile, the first column GenerateFieldIndexes looks up;
                // all the fields stay at -1 until it runs.
                return this.IDFile != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDFile = rows.GetFieldIndex("IDFile");
            this.KeyModifier = rows.GetFieldIndex("KeyModifier");
            this.MAC = rows.GetFieldIndex("MAC");
        }

        public CLIQAPIRandomModifierInformation Read(IDatabaseRows rows)
        {
            CLIQAPIRandomModifierInformation result = new CLIQAPIRandomModifierInformation();
            result.IDFile = rows.GetInteger(this.IDFile);
            // Both byte columns are wrapped in ProtectedBytes, and only IDFile is kept as a plain
            // integer.
            result.KeyModifier = new ProtectedBytes(rows.GetBytes(this.KeyModifier));
            result.MAC = new ProtectedBytes(rows.GetBytes(this.MAC));

            return result;
        }
    }
}
