/*
 * Fills ScheduleMaxSize on existing electronic keys from stored backwards-storage documents. It
 * first collects each CancellationInfoID that has documents of DocumentType 3. It then loads each
 * of those documents through IBackwardsStorageManager and keeps only those of type A2B or ELS. For
 * each item, it looks up the ELS key id, or failing that the ELSV2 key id, in the scheduleID list.
 * It writes the scheduleZoneID at the matching position into the key row selected by cancellation
 * id and A2B key id.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.ListSizes;
using System.Collections.Generic;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2048, "Recover Schedule Max Size for the electronic keys")]
    public class DBUpdate_2048 : DBUpdateBase
    {
        public DBUpdate_2048() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // GROUP BY returns each CancellationInfoID once, so no document is processed twice.
            IDatabaseRows rows = connection.CreateQuery(@" SELECT [CancellationInfoID] 
												FROM[backwardsStorage].[Documents]
WHERE[DocumentType] = 3
GROUP BY[CancellationInfoID]").ExecuteQuery();

            int numRows = rows.CountRows();

            List<int> cancellationInfoIds = new List<int>();

            // Each value is read from the current row before NextRow is called. All ids are
            // gathered before any document is loaded, so the later queries on this connection do
            // not interleave with reading this result.
            for (int i = 0; i < numRows; i++)
            {
                int cancellationInfoId = rows.GetInteger(0);
                cancellationInfoIds.Add(cancellationInfoId);
                rows.NextRow();
            }

            IBackwardsStorageManager backwardsStorateManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            for (int i = 0; i < numRows; i++)
            {

                int cancellationInfoId = cancellationInfoIds[i];

                BackwardsStorageDocument cancellationInfoBackwardsDoc = backwardsStorateManager.GetDocumentInDatabase(cancellationInfoId, connection);

                if (cancellationInfoBackwardsDoc.DocumentType != BackwardsStorageDocumentType.A2B &&
                    cancellationInfoBackwardsDoc.DocumentType != BackwardsStorageDocumentType.ELS)
                {
                    continue;
                }

                // The five lists are read as parallel arrays indexed by item position, and the
                // loop below is bounded by the A2B list's count.
                List<int> scheduleIDs = cancellationInfoBackwardsDoc.GetItemsField<int>(@"scheduleID");
                List<int> scheduleZoneIDs = cancellationInfoBackwardsDoc.GetItemsField<int>(@"scheduleZoneID");
                List<int> A2BAESKeyIDs = cancellationInfoBackwardsDoc.GetItemsField<int>(@"AES_A2BKeyID");
                List<int> ELSAESKeyIDs = cancellationInfoBackwardsDoc.GetItemsField<int>(@"AES_ELSKeyID");
                List<int> ELSV2AESKeyIDs = cancellationInfoBackwardsDoc.GetItemsField<int>(@"AES_ELSV2KeyID");

                for (int j = A2BAESKeyIDs.Count, k = 0; k < j; k++)
                {
                    // Any exception for one item, such as an index past the end of a shorter ELS
                    // or schedule list, is caught and discarded, and the loop moves on to the next
                    // item.
                    try
                    {
                        int electronicKeyId = A2BAESKeyIDs[k];
                        int scheduleId = -1;

                        int keyId = ELSAESKeyIDs[k];
                        int scheduleIndex = -1;

                        // A zero key id is treated as absent and is not searched for.
                        if (keyId != 0)
                        {
                            scheduleIndex = IndexOf(scheduleIDs, keyId);
                            if (scheduleIndex != -1)
                                scheduleId = scheduleZoneIDs[scheduleIndex];
                        }


                        // The ELSV2 key is tried only when the ELS key was zero or not found.
                        // Example: scheduleIDs [7, 9], scheduleZoneIDs [40, 55], ELS id 0 and
                        // ELSV2 id 9 give index 1, so scheduleId is 55.
                        if (scheduleIndex == -1)
                        {
                            keyId = ELSV2AESKeyIDs[k];
                            if (keyId != 0)
                            {
                                scheduleIndex = IndexOf(scheduleIDs, keyId);
                                if (scheduleIndex != -1)
                                    scheduleId = scheduleZoneIDs[scheduleIndex];
                            }
                        }

                        // With no match, this key row is left unchanged.
                        if (scheduleId == -1)
                            continue;

                        IDatabaseQuery query = connection.CreateQuery(@"
UPDATE [electronicKeys].[ElectronicKeys] 
SET [ScheduleMaxSize] = @ScheduleMaxSize
WHERE [CancellationInfoID] = @CancellationInfoID AND [ElectronicKeyID] = @ElectronicKeyID
");

                        // The matched scheduleZoneID value, not its index, is written as
                        // ScheduleMaxSize.
                        query.AddParameter(@"ScheduleMaxSize", DatabaseParameterFieldType.Integer, scheduleId);
                        query.AddParameter(@"CancellationInfoID", DatabaseParameterFieldType.Integer, cancellationInfoId);
                        query.AddParameter(@"ElectronicKeyID", DatabaseParameterFieldType.Integer, electronicKeyId);

                        int res = query.Execute();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first position of value in values, or -1 when the value
        /// is absent or the list is empty.
        /// </summary>
        private int IndexOf(List<int> values, int value)
        {
            for (int i = values.Count, j = 0; j < i; j++)
            {
                if (values[j] == value)
                    return j;
            }

            return -1;
        }
    }
}
