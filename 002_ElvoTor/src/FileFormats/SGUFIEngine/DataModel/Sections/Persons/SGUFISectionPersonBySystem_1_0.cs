/*
 * Reads one record pairing a system id with a person id, after the common base fields.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons
{
    /// <summary>
    /// Which person of a migration file belongs to which system.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.PersonBySystem, 1, 0)]
    public class SGUFISectionPersonBySystem_1_0 : SGUFISectionBase
    {
        #region Public properties
        public Int32 IDSystem { get; set; }
        public Int32 IDPerson { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // The system id comes first here, while the person record reads IDPerson before
            // IDSystem. Swapping these lines would exchange the two ids without any error.
            IDSystem = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
        }
    }
}
