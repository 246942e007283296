/*
 * Reads a cylinder's audit trail and list sizes from two tasks held on the system key, stores the
 * parsed audit events and updates the cylinder. ProcessJob pulls the first task's data block by
 * block into one byte array. It passes that array to ParseCylinderAuditTrailEvents, which splits
 * it into 12-byte records, links each record to a CKey or an electronic key and applies the job's
 * filter. ProcessJob then replaces the cylinder's stored audit trail with the result. After that
 * it reads the second task's single block and decodes the list sizes for the job's cylinder side.
 * Any exception is logged and ends the job with false.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.AuditTrails;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    public class JobProcessorReadCylinderAuditTrail : JobProcessorBase
    {
        #region Members
        /// <summary>
        /// Stays null until the MessageManager property first resolves it.
        /// </summary>
        private IMessageManager m_MessageManager = null;
        #endregion

        public JobProcessorReadCylinderAuditTrail() { }
        /// <summary>
        /// Resolves the message manager from the service locator on first use and reuses it for
        /// later calls.
        /// </summary>
        private IMessageManager MessageManager
        {
            get
            {
                if (m_MessageManager == null)
                {
                    m_MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }

                return m_MessageManager;
            }
        }
        public bool ProcessJob(Job job)
        {
            try
            {
                ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                List<CKeyTask> cKtasks = cKeyTasksService.GetCKeyTasksByJob(job);
                // The job must own exactly two tasks, because audit data is read from the first
                // and list sizes from the second. Any other count throws, and the outer catch
                // turns that into a false result.
                if (cKtasks.Count != 2)
                {
                    throw new Exception(CLIQResourcesBLL.Strings.JobJPReadCylAuditTrail_NumberTasksErrMsg);
                }

                // Read cylinder audit trail.
                CLIQApi.Interfaces.ICLIQAPI cliQAPI = ServiceLocator.Current.GetService<CLIQApi.Interfaces.ICLIQAPI>();
                IDatabaseManager dbManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                IAuditTrailCylindersService cylinderAuditTrailService = ServiceLocator.Current.GetService<IAuditTrailCylindersService>();

                // Blocks are numbered from 1. The loop asks for blocks 1, 2, 3 and so on, and
                // stops at the first reply whose data is null or empty, so a task with three
                // filled blocks takes four reads.
                int blockNumber = 1;
                bool finallyRead = false;

                byte[] allCylAuditTrailData = new byte[0];

                while (!finallyRead)
                {
                    CLIQAPIReadTaskFromCKeyResultInformation res1 = cliQAPI.CKeyTasks.ReadCKeyTaskDataBlock(CLIQAPIPDPort.SystemKey, (short)cKtasks[0].TaskMark, (short)blockNumber);

                    if (res1.Data == null)
                        finallyRead = true;
                    else
                    {
                        if (res1.Data.Length == 0)
                            finallyRead = true;
                        else
                        {
                            // Grows the buffer by the block's length and appends the block at the
                            // old end. For example, a 40-byte buffer plus a 20-byte block becomes
                            // 60 bytes, with the new bytes at 40..59.
                            int curIndAll = allCylAuditTrailData.Length;
                            Array.Resize<byte>(ref allCylAuditTrailData, allCylAuditTrailData.Length + res1.Data.Length);
                            Array.Copy(res1.Data, 0, allCylAuditTrailData, curIndAll, res1.Data.Length);
                            blockNumber++;
                        }
                    }
                }

                // Parsing happens before the save section, so a parse failure leaves the stored
                // audit trail untouched.
                List<CylinderAuditTrailItem> cylinderAuditTrailItems = ParseCylinderAuditTrailEvents(job.IDSystem, job.Cylinder.ID, allCylAuditTrailData, job.ExtraData, job.CylinderSide);
                try
                {
                    // Start and finish messages bracket the save, and the finally block sends the
                    // finish message even when deleting or creating items throws.
                    MessageManager.Process<StartSavingAuditTrailsMessage>(new StartSavingAuditTrailsMessage());
                    // Existing entries for this cylinder are deleted first, so the stored trail is
                    // replaced by the newly parsed items rather than added to.
                    cylinderAuditTrailService.DeleteCylinderAuditTrail(job.Cylinder);
                    for (int nItem = 0; nItem < cylinderAuditTrailItems.Count; nItem++)
                    {
                        CylinderAuditTrailItem createdCylinderAuditTrailItem = cylinderAuditTrailService.CreateAuditTrailItem(cylinderAuditTrailItems[nItem]);
                    }
                    // The timestamp is set in local time, and only after every item has been
                    // created.
                    job.Cylinder.LastAuditTrailSavingDateTime = DateTime.Now;
                    cylindersService.UpdateCylinder(job.Cylinder);
                }
                finally
                {
                    MessageManager.Process<FinishSavingAuditTrailsMessage>(new FinishSavingAuditTrailsMessage());
                }

                // Read list sizes
                CLIQAPIReadTaskFromCKeyResultInformation res2 = cliQAPI.CKeyTasks.ReadCKeyTaskDataBlock(CLIQAPIPDPort.SystemKey, (short)cKtasks[1].TaskMark, 1);
                // The list sizes block is optional: null or empty data skips this update and
                // leaves the cylinder's list sizes as they were.
                if (res2.Data != null)
                {
                    if (res2.Data.Length > 0)
                    {
                        // Only 24- and 20-byte replies are decoded. Any other non-empty length
                        // still stores this freshly constructed object for the side.
                        CylinderListSizes cylinderListSizes = new CylinderListSizes();


                        // The 24-byte layout has SysLogMaxSize at offset 10, so the current sizes
                        // start at 12; FAT current sits at 18. Offsets 8 and 20 are not read.
                        if (res2.Data.Length == 24)
                        {
                            // New cryptobox with lockchart version
                            cylinderListSizes.LOAKMaxSize = GetWordFromData(res2.Data, 0);
                            cylinderListSizes.LOUKMaxSize = GetWordFromData(res2.Data, 2);
                            cylinderListSizes.NATMaxSize = GetWordFromData(res2.Data, 4);
                            cylinderListSizes.FATMaxSize = GetWordFromData(res2.Data, 6);
                            cylinderListSizes.SysLogMaxSize = GetWordFromData(res2.Data, 10);
                            cylinderListSizes.LOAKCurrentSize = GetWordFromData(res2.Data, 12);
                            cylinderListSizes.LOUKCurrentSize = GetWordFromData(res2.Data, 14);
                            cylinderListSizes.NATCurrentSize = GetWordFromData(res2.Data, 16);
                            cylinderListSizes.FATCurrentSize = GetWordFromData(res2.Data, 18);
                        }
                        else
                        {
                            // The 20-byte layout has no SysLog maximum, so the current sizes start
                            // at offset 10 and FAT current sits at 16.
                            if (res2.Data.Length == 20)
                            {
                                // Old cryptobox with lockchart version
                                cylinderListSizes.LOAKMaxSize = GetWordFromData(res2.Data, 0);
                                cylinderListSizes.LOUKMaxSize = GetWordFromData(res2.Data, 2);
                                cylinderListSizes.NATMaxSize = GetWordFromData(res2.Data, 4);
                                cylinderListSizes.FATMaxSize = GetWordFromData(res2.Data, 6);
                                cylinderListSizes.SysLogMaxSize = 0;
                                cylinderListSizes.LOAKCurrentSize = GetWordFromData(res2.Data, 10);
                                cylinderListSizes.LOUKCurrentSize = GetWordFromData(res2.Data, 12);
                                cylinderListSizes.NATCurrentSize = GetWordFromData(res2.Data, 14);
                                cylinderListSizes.FATCurrentSize = GetWordFromData(res2.Data, 16);
                            }
                        }

                        // Sizes are stored on the side the job targets. A side other than A or B
                        // stores nothing, but the cylinder is still updated.
                        if (job.CylinderSide == LockchartAccessSide.A)
                            job.Cylinder.ListSizesA = cylinderListSizes;
                        if (job.CylinderSide == LockchartAccessSide.B)
                            job.Cylinder.ListSizesB = cylinderListSizes;

                        cylindersService.UpdateCylinder(job.Cylinder);
                    }
                }

                // Reaching here means both tasks were read and the audit trail was saved. If the
                // list-size step throws instead, the saved audit trail stays in place but the
                // result is false.
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return false;
            }
        }
        /// <summary>
        /// Reads a 16-bit little-endian value: 0x34 at index i and 0x12 at i+1 give 0x1234. Index
        /// firstByteIndex0B + 1 must lie within the array.
        /// </summary>
        public ushort GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            return (ushort)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]);
        }
        /// <summary>
        /// Walks data as consecutive 12-byte records and builds one item per record until the
        /// filter stops it or the data runs out. Each record holds a device type byte, two words
        /// forming the device identity, a five-byte date field, a command byte and a result byte.
        /// The first record is read before any length check, so data must hold at least one full
        /// record.
        /// </summary>
        public List<CylinderAuditTrailItem> ParseCylinderAuditTrailEvents(int idSystem, int idCylinder, byte[] data, byte[] extraData, LockchartAccessSide cylinderSide)
        {
            List<CylinderAuditTrailItem> cylAuditTrailEvents = new List<CylinderAuditTrailItem>();
            CLIQAPICommand resultObject = new CLIQAPICommand();
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            IElectronicKeysService electronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            // The filter mode, date range and event count come from the job's extra data. A mode
            // matching none of the three branches below adds no items.
            JobExtraDataAuditTrailFilter dataFilter = new JobExtraDataAuditTrailFilter();
            dataFilter.Deserialize(extraData);

            int nextByteToParse = 0;

            // Counts records handled by the filter, including ones skipped for being after ToDate.
            // NumberLastEvents compares its limit against this count.
            int nTakenEvents = 0;
            while (true)
            {
                byte devType = data[nextByteToParse];
                nextByteToParse++;
                // OId
                int devOIDHigh = resultObject.GetWordFromData(data, nextByteToParse);
                nextByteToParse += 2;
                int devOIDLow = resultObject.GetWordFromData(data, nextByteToParse);
                nextByteToParse += 2;
                // DateTime
                DateTime dateTime = cliqDateTime.CLIQDateTimeToDateTime(resultObject.GetWordFromData(data, nextByteToParse), resultObject.GetWordFromData(data, nextByteToParse + 2));
                nextByteToParse += 5;
                // Command
                byte command = data[nextByteToParse];
                nextByteToParse++;
                // CommandResult
                byte commandResult = data[nextByteToParse];
                nextByteToParse++;

                CylinderAuditTrailItem cylAuditTrailEvent = new CylinderAuditTrailItem();
                cylAuditTrailEvent.IDSystem = idSystem;

                ElectronicKey electronicKey = null;

                // Device type 35 looks the identity up among CKeys, and any other type among
                // electronic keys. An identity with no match leaves the key and holder ids unset,
                // apart from the id explicitly zeroed.
                if (devType == 35)
                {
                    cylAuditTrailEvent.IDElectronicKey = 0;
                    // Get key
                    CKey cKey = cKeysService.GetCKeyByCLIQOIdentity(idSystem, devOIDHigh, devOIDLow);
                    if (cKey != null)
                    {
                        cylAuditTrailEvent.IDCKey = cKey.ID;
                        cylAuditTrailEvent.IDKeyHolder = cKey.IDUser;
                    }
                }
                else
                {
                    cylAuditTrailEvent.IDCKey = 0;
                    // Get key
                    electronicKey = electronicKeyService.GetElectronicKeyByCLIQOIdentity(idSystem, devOIDHigh, devOIDLow);
                    if (electronicKey != null)
                    {
                        cylAuditTrailEvent.IDElectronicKey = electronicKey.ID;
                        cylAuditTrailEvent.IDKeyHolder = electronicKey.IDKeyHolder;
                    }
                }

                cylAuditTrailEvent.IDCylinder = idCylinder;

                if (cylAuditTrailEvent.IDCKey != 0)
                    // It is a cliq-key. Insert the DateTime provided by the cylinder.
                    cylAuditTrailEvent.DateTime = dateTime;
                else
                {
                    // It is a bridge, display DateTime only if it is a regular bridge.
                    if (electronicKey != null)
                    {
                        // The cylinder's date is kept for electronic keys of any device type other
                        // than NormalKey. NormalKey and unmatched identities get
                        // DateTime.MinValue, which the date filter treats as undated.
                        if (electronicKey.DeviceType != KeyDeviceType.NormalKey)
                            cylAuditTrailEvent.DateTime = dateTime;
                        else
                            cylAuditTrailEvent.DateTime = DateTime.MinValue;
                    }
                    else
                        cylAuditTrailEvent.DateTime = DateTime.MinValue;
                }

                cylAuditTrailEvent.Command = command;
                cylAuditTrailEvent.CommandResult = commandResult;

                // Only side B is written; for any other side, CylinderSide keeps the value the new
                // item starts with.
                if (cylinderSide == LockchartAccessSide.B)
                    cylAuditTrailEvent.CylinderSide = (int)LockchartAccessSide.B;

                if (dataFilter.FilterMode == AuditTrailFilterMode.Complete)
                {
                    cylAuditTrailEvents.Add(cylAuditTrailEvent);
                    nTakenEvents++;
                }

                // Undated items are always kept here, while dated ones are checked against
                // FromDate and ToDate.
                if (dataFilter.FilterMode == AuditTrailFilterMode.SpecificDates)
                {
                    if (cylAuditTrailEvent.DateTime == DateTime.MinValue)
                    {
                        cylAuditTrailEvents.Add(cylAuditTrailEvent);
                        nTakenEvents++;
                    }
                    else
                    {
                        // The first dated event older than FromDate ends parsing, so no record
                        // after it is read, whether dated or not.
                        if (cylAuditTrailEvent.DateTime < dataFilter.FromDate)
                            break;

                        if (cylAuditTrailEvent.DateTime > dataFilter.ToDate)
                        {
                            // It is not a valid one. The cylinder may not have a date and time yet.
                            // We ignore the event.
                            nTakenEvents++;
                        }
                        else
                        {
                            cylAuditTrailEvents.Add(cylAuditTrailEvent);
                            nTakenEvents++;
                        }
                    }
                }

                if (dataFilter.FilterMode == AuditTrailFilterMode.NumberLastEvents)
                {
                    // The limit is checked before adding. With NumberOfLastEvents 3, the first
                    // three records are added and the fourth stops the loop; a limit of 0 adds
                    // nothing.
                    if (nTakenEvents >= dataFilter.NumberOfLastEvents)
                        break;

                    cylAuditTrailEvents.Add(cylAuditTrailEvent);
                    nTakenEvents++;
                }

                // With 24 bytes of data, for example, the cursor reaches 24 after the second
                // record and the loop stops.
                if (nextByteToParse >= data.Length)
                    break;
            }

            // Undated items kept by the date filter are trimmed from both ends of the list.
            if (dataFilter.FilterMode == AuditTrailFilterMode.SpecificDates)
            {
                cylAuditTrailEvents = RemoveEvents_WithMinimumDateTime_InBorders(cylAuditTrailEvents);
            }
            return cylAuditTrailEvents;
        }
        /// <summary>
        /// Drops leading and trailing items whose DateTime is MinValue and keeps any that lie
        /// between dated items. For example, [min, t1, min, t2, min] becomes [t1, min, t2], and a
        /// list with no dated item becomes empty.
        /// </summary>
        List<CylinderAuditTrailItem> RemoveEvents_WithMinimumDateTime_InBorders(List<CylinderAuditTrailItem> eventsList)
        {

            List<CylinderAuditTrailItem> takenItems = new List<CylinderAuditTrailItem>();
            int numItems = eventsList.Count;

            bool itemFound = false;
            for (int nItem = 0; nItem < numItems; nItem++)
            {
                // Undated items are skipped until the first dated item is seen; after that, every
                // item is copied.
                if (!itemFound)
                {
                    if (eventsList[nItem].DateTime == DateTime.MinValue)
                        continue;
                }

                takenItems.Add(eventsList[nItem]);
                itemFound = true;
            }

            // Removes undated items from the end one at a time, stopping at the first dated item
            // or when the list is empty.
            while (true)
            {
                if (takenItems.Count == 0)
                    break;

                if (takenItems[takenItems.Count - 1].DateTime != DateTime.MinValue)
                    break;

                takenItems.RemoveAt(takenItems.Count - 1);
            }

            return takenItems;
        }
    }
}
