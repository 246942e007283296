/*
 * Reads one task list record: two integers, NumPrevTL and TaskMark, after the common base fields.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.TaskList
{
    /// <summary>
    /// Handles task list sections tagged version 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.TaskList, 1, 0)]
    public class SGUFISectionTaskList_1_0 : SGUFISectionBase
    {
        #region Public properties
        public Int32 NumPrevTL { get; set; }
        public Int32 TaskMark { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // NumPrevTL is only stored. Previous task list records are read as their own section,
            // and nothing here ties their count to this value.
            NumPrevTL = reader.ReadInteger();
            TaskMark = reader.ReadInteger();
        }
    }
}
