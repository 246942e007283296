/*
 * Converts the cylinder records of an imported ELS file into Cylinder entities, either as a fresh
 * import (Save) or merged into the cylinders already stored for the system (Update). Both methods
 * walk AdapterContext.ImportedData.Cylinders by index. For each record they map text, status,
 * type, programming modes, CLIQ identities, firmware and electronic-product data, and drop the
 * record through SkipElement plus continue when a value fails validation. Each accepted cylinder
 * is persisted, entered in the shared lookups keyed by the file's XBlock, and reported through
 * import events and business log messages. Save numbers cylinders from the imported MaxIDCylinder
 * counter and a local running index; Update takes IDs and accesses indexes from
 * ISystemCountersService and only partly overwrites existing cylinders. An exception logs the
 * marking and PID of the record being processed and is rethrown, which ends the whole run.
 */
using System;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.CustomExceptions.Firmwares;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Types.Cylinders;
using System.Windows;
using System.Windows.Controls;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;


namespace ElvoTor.FileFormats.ELS.Adapters
{


    /// <summary>
    /// Declares no fields of its own. All state it reads or changes lives in AdapterContext or in
    /// services fetched from ServiceLocator, so Save and Update both work against whatever the
    /// context holds when they are called.
    /// </summary>
    public class SGUFIELSCylindersAdapter: SGUFIELSAdapterBase
    {


        /// <summary>
        /// The context goes straight to the base constructor; nothing else is set up here.
        /// </summary>
        public SGUFIELSCylindersAdapter(SGUFIAdapterContext context) : base(context)
        {

        }



        /// <summary>
        /// Creates a new cylinder for every imported record that passes validation and never looks
        /// for existing cylinders, so it fits a system being filled from the file. Records are
        /// processed in XBlock order. Created cylinders get consecutive Position and AccessesIndex
        /// values starting at 1.
        /// </summary>
        public void Save()
        {
            LogManager.LogTechnical("Saving cylinders from ELS file ...");

            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            // listImportedCylinders is the same List object as
            // AdapterContext.ImportedData.Cylinders, so sorting it in place by XBlock fixes the
            // order in which the loop below reads records. That order also sets each cylinder's
            // Position and AccessesIndex. For example, XBlocks 7, 2, 5 are processed as 2, 5, 7
            // and, if none is skipped, receive indexes 1, 2, 3.
            List<SGUFISectionCylinders_1_20> listImportedCylinders = AdapterContext.ImportedData.Cylinders;

            listImportedCylinders.Sort((cl1, cl2) => cl1.XBlock.CompareTo(cl2.XBlock));

            // The count is read once; the progress bar spans 0 to this count and moves by one per
            // record, whether the record is imported or skipped.
            Int32 cylindersCount = AdapterContext.ImportedData.Cylinders.Count;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, cylindersCount, 0);

            // accessesIndex starts at 1 and advances only after a cylinder has actually been
            // created. Skipped records therefore leave no gap in Position or AccessesIndex. For
            // example, if the second of three records is skipped, the first and third get 1 and 2.
            Int32 accessesIndex = 1;

            // i is declared outside the try so that the catch block can name the record that was
            // being processed when the exception occurred.
            Int32 i = 0;

            try
            {
                for (i = 0; i < cylindersCount; i++)
                {
                    // Cancellation is checked before each record. The progress value i + 1 makes
                    // the bar reach cylindersCount on the last record.
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, cylindersCount, i + 1);

                    SGUFISectionCylinders_1_20 importedCylinder = AdapterContext.ImportedData.Cylinders[i];

                    Cylinder c = new Cylinder();

                    c.IDSystem = AdapterContext.IDSystem;


                    c.ID = importedCylinder.PID;

                    // The stored ID is the next value of the imported MaxIDCylinder counter. The
                    // counter is raised right away, before any validation, so a record that is
                    // skipped further down still uses up an ID. For example, with MaxIDCylinder at
                    // 40, the first record gets ID 41 and leaves the counter at 41.
                    c.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder + 1;

                    AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder++;

                    // The file's PID is kept as text in IDExternal. Update finds existing
                    // cylinders by this string through GetCylinderByExternalID.
                    c.IDExternal = importedCylinder.PID.ToString();

                    // Each text field goes through GetString with the matching DataModelSizes
                    // limit for that column.
                    c.Name = GetString(importedCylinder.CylName, DataModelSizes.Cylinders.Name);

                    c.SecondName = GetString(importedCylinder.SecondName, DataModelSizes.Cylinders.SecondName);

                    c.Marking = GetString(importedCylinder.CylMark, DataModelSizes.Cylinders.Marking);

                    c.AltMarking = GetString(importedCylinder.AltCylMark, DataModelSizes.Cylinders.AltMarking);

                    // ArticleNumber combines CylTypeName and LockType. When both are present the
                    // result is "CylTypeName LockType" joined by a space. When only one is
                    // present, that one is used. When neither is present, ArticleNumber is left
                    // unset. The three blocks test disjoint cases, so at most one of them assigns.
                    // For example, "ABC" and "L1" give "ABC L1".
                    if (IsEmptyField(importedCylinder.CylTypeName) == false)
                    {
                        if(IsEmptyField(importedCylinder.LockType) == false)
                        {
                            c.ArticleNumber = GetString(importedCylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber) + " " + GetString(importedCylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                        }
                    }

                    if (IsEmptyField(importedCylinder.CylTypeName) == false)
                    {
                        if (IsEmptyField(importedCylinder.LockType) == true)
                        {
                            c.ArticleNumber = GetString(importedCylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber);
                        }
                    }

                    if (IsEmptyField(importedCylinder.CylTypeName) == true)
                    {
                        if (IsEmptyField(importedCylinder.LockType) == false)
                        {
                            c.ArticleNumber = GetString(importedCylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                        }
                    }

                    // Status precedence is as follows: InStock by default, Planned when
                    // FuturePlanned is set, and Broken whenever DeletedStatus is 1, even if
                    // FuturePlanned is also set. The check after the programming modes can still
                    // force an electronic cylinder to Planned.
                    c.Status = CylinderStatus.InStock;
                    
                    if (importedCylinder.FuturePlanned)
                    {
                        c.Status = CylinderStatus.Planned;
                    }
                    
                    if (importedCylinder.DeletedStatus == 1)
                    {
                        c.Status = CylinderStatus.Broken;
                    }

                    // Type must be set here, before the first CylinderIsMechanical call below,
                    // because that helper looks only at c.Type.
                    c.Type = SGUFICylinderCLIQTypeToCylinderType(importedCylinder.CLIQType);

                    c.Color = GetString(importedCylinder.Colour, DataModelSizes.Cylinders.Color);

                    // The length helpers turn a missing or blank length into an empty string and
                    // otherwise pass the file's text through unchanged.
                    c.LengthA = GetCylinderLengthATrimmmed(importedCylinder);

                    c.LengthB = GetCylinderLengthBTrimmmed(importedCylinder);

                    c.IDCylinderGroup = 0;

                    if (c.IDCylinderGroup != 0)
                    {
                        Int32 idCylinderGroup = 0;

                        if (AdapterContext.ImportedData.Lookups.IDs.IDCylinderGroups.TryGetValue(c.IDCylinderGroup, out idCylinderGroup) == false)
                        {
                            LogManager.LogException(new CustomExceptions.Cylinders.CylindersImportingInvalidDataException(c.IDCylinderGroup.ToString(), "GroupID", c.IDCylinderGroup.ToString()));

                            throw new CustomExceptions.Cylinders.CylindersImportingInvalidDataException(c.IDCylinderGroup.ToString(), "GroupID", c.IDCylinderGroup.ToString());
                        }

                        c.IDCylinderGroup = idCylinderGroup;
                    }



                    // In Save, Position and AccessesIndex both take the current accessesIndex, so
                    // the two values are equal for every created cylinder.
                    c.Position = accessesIndex;

                    // Notes are passed through GetString without a size limit argument.
                    c.Notes = GetString(importedCylinder.AdditionalInfo);

                    c.CreationMode = CylinderCreationMode.Imported;

                    // ASICVersion is 1 unless the record carries the ASIC2 flag, in which case it
                    // is 2.
                    c.ASICVersion = 1;

                    if (importedCylinder.ASIC2)
                    {
                        c.ASICVersion = 2;
                    }

                    

                    // Only types that CylinderIsMechanical rejects get an FCode from DeviceType.
                    // Every device type other than 1 maps to Unknown and the record is skipped, so
                    // electronic cylinders are imported only as NormalLock.
                    if (CylinderIsMechanical(c) == false)
                    {
                        c.CLIQFCode = SGUFFICylinderDeviceTypeToCLIQFCode(importedCylinder.DeviceType);

                        if (c.CLIQFCode != CLIQApi.Types.CLIQAPIFCode.NormalLock)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Cylinder code is not normal"], c.CLIQFCode.ToString());

                            continue;
                        }

                    }


                    // Each side's programming mode may only be NonProgrammed or Functional. Any
                    // other value from GetProgrammingMode skips the record, and the issue carries
                    // the localized label with " A" or " B" appended plus the rejected mode.
                    c.ProgrammedModeA = GetProgrammingMode(importedCylinder.ProgrammedModeA);

                    if (c.ProgrammedModeA != CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                    {
                        if (c.ProgrammedModeA != CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Programming Mode"] + " A", c.ProgrammedModeA.ToString());

                            continue;
                        }
                    }

                    // Side B is validated exactly like side A. A record is skipped as soon as
                    // either side fails, so side A's check wins when both sides are invalid.
                    c.ProgrammedModeB = GetProgrammingMode(importedCylinder.ProgrammedModeB);

                    if (c.ProgrammedModeB != CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                    {
                        if (c.ProgrammedModeB != CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Programming Mode"] + " B", c.ProgrammedModeB.ToString());

                            continue;
                        }
                    }

                    // An electronic cylinder with neither side programmed is forced to Planned.
                    // This overrides the InStock or Broken status chosen from the file flags.
                    if (CylinderIsMechanical(c) == false)
                    {
                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                        {
                            if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                            {
                                c.Status = CylinderStatus.Planned;
                            }
                        }
                    }
                    

                    // Group and UID values are copied as they are. When a side is Functional, its
                    // group must be positive, otherwise the record is skipped. A non-functional
                    // side accepts any value, including 0.
                    c.CLIQGroupA = importedCylinder.HWGRIDA;

                    if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                    {
                        if (c.CLIQGroupA <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(),FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQGroup"] + " A", c.CLIQGroupA.ToString());

                            continue;
                        }

                    }

                    c.CLIQGroupB = importedCylinder.HWGRIDB;

                    if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                    {
                        if (c.CLIQGroupB <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQGroup"] + " B", c.CLIQGroupB.ToString());

                            continue;
                        }
                    }

                    // The UID checks follow the group checks in the same way: a Functional side
                    // with a zero or negative UID skips the record.
                    c.CLIQUIDA = importedCylinder.HWUIDA;

                    if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                    {
                        if (c.CLIQUIDA <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQUID"] + " A", c.CLIQUIDA.ToString());

                            continue;
                        }
                    }

                    c.CLIQUIDB = importedCylinder.HWUIDB;

                    if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                    {
                        if (c.CLIQUIDB <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQUID"] + " B", c.CLIQUIDB.ToString());
                            
                            continue;
                        }
                    }

                    // Side A's firmware PID prefers the HW field. When that field is 0 or
                    // 999999999 and side A is Functional, PIDFirmwareA is used instead. For
                    // example, AHW 0 and A 12 give 12 when side A is Functional, but stay at 0
                    // when it is NonProgrammed.
                    Int32 PIDFirmwareFallback = importedCylinder.PIDFirmwareAHW;

                    if(PIDFirmwareFallback == 0 || PIDFirmwareFallback == 999999999)
                    {
                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDFirmwareFallback = importedCylinder.PIDFirmwareA;
                        }
                    }


                    // A positive PID is looked up in DictionaryFirmwares. If the entry is missing,
                    // it is logged and the version is set to 0.0.0 instead of skipping the record.
                    // A PID of 0 or below gives the default FirmwareVersion().
                    if (PIDFirmwareFallback > 0)
                    {
                        SGUFISectionFirmwares_1_15 importedFirmware = null;

                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(PIDFirmwareFallback, out importedFirmware))
                        {
                            c.FirmwareVersionA = new FirmwareVersion(importedFirmware.MajorVersion, importedFirmware.MinorVersion, importedFirmware.VersionStamp);
                        }
                        else
                        {
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Cylinder", importedCylinder.PID.ToString(), "A:PIDFirmware", PIDFirmwareFallback.ToString()));

                            c.FirmwareVersionA = new FirmwareVersion(0,0,0);
                        }
                    }
                    else
                    {
                        c.FirmwareVersionA = new FirmwareVersion();
                    }



                    // Side B repeats the firmware selection with PIDFirmwareBHW, PIDFirmwareB and
                    // ProgrammedModeB, and writes FirmwareVersionB.
                    PIDFirmwareFallback = importedCylinder.PIDFirmwareBHW;

                    if (PIDFirmwareFallback == 0 || PIDFirmwareFallback == 999999999)
                    {
                        if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDFirmwareFallback = importedCylinder.PIDFirmwareB;
                        }
                    }

                    if (PIDFirmwareFallback > 0)
                    {
                        SGUFISectionFirmwares_1_15 importedFirmware = null;

                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(PIDFirmwareFallback, out importedFirmware))
                        {
                            c.FirmwareVersionB = new FirmwareVersion(importedFirmware.MajorVersion, importedFirmware.MinorVersion, importedFirmware.VersionStamp);
                        }
                        else
                        {
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Cylinder", importedCylinder.PID.ToString(), "B:PIDFirmware", PIDFirmwareFallback.ToString()));

                            c.FirmwareVersionB = new FirmwareVersion(0, 0, 0);
                        }
                    }
                    else
                    {
                        c.FirmwareVersionB = new FirmwareVersion();
                    }


                    // Side A's electronic product follows the same prefer-HW-then-fallback rule as
                    // firmware. Here 999999998 is handled the same way as 0 and 999999999.
                    Int32 PIDElectronicProductFallback = importedCylinder.PIDElecProductAHW;

                    if (PIDElectronicProductFallback == 0 || PIDElectronicProductFallback == 999999999 || PIDElectronicProductFallback == 999999998)
                    {
                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDElectronicProductFallback = importedCylinder.PIDElecProductA;
                        }
                    }

                    // COptionsA starts as eight zero bytes. A side without a usable product PID
                    // therefore ends with all-zero options rather than null.
                    c.COptionsA = new CLIQApi.Types.CLIQAPICOptions(new byte[8]);

                    // Only PIDs that are positive and neither 999999999 nor 999999998 are looked
                    // up. A product missing from DictionaryElectronicProducts skips the whole
                    // record, unlike a missing firmware, which only gets logged.
                    if (PIDElectronicProductFallback > 0 && PIDElectronicProductFallback != 999999999 && PIDElectronicProductFallback != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 importedCKeyELECP;

                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(PIDElectronicProductFallback, out importedCKeyELECP))
                        {
                            // The product's list-size limits (LOAK, LOUK, NAT, FAT, SysLog) are
                            // copied onto side A.
                            c.ListSizesA.LOAKMaxSize = importedCKeyELECP.LSLoak;
                            c.ListSizesA.LOUKMaxSize = importedCKeyELECP.LSLouk;
                            c.ListSizesA.NATMaxSize = importedCKeyELECP.LSNat;
                            c.ListSizesA.FATMaxSize = importedCKeyELECP.LSFat;
                            c.ListSizesA.SysLogMaxSize = importedCKeyELECP.LSSysLog;

                            // The product's option values are shifted down by one: each non-zero
                            // entry becomes entry minus 1, and zero entries stay 0. Positions
                            // beyond the file's array stay 0 in the eight-byte buffer. For
                            // example, file options {0, 1, 4} become {0, 0, 3, 0, 0, 0, 0, 0}.
                            byte[]  precnfParts = new byte[8];

                            for (Int32 j = 0; j < importedCKeyELECP.COptions.Length; j++)
                            {
                                if (importedCKeyELECP.COptions[j] != 0)
                                {
                                    precnfParts[j] = (byte)(importedCKeyELECP.COptions[j] - 1);
                                }
                            }

                            c.COptionsA = new CLIQApi.Types.CLIQAPICOptions(precnfParts);
                        }
                        else
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["Electronic Product"] + " A", PIDElectronicProductFallback.ToString());
                            
                            continue;
                        }
                    }



                    // Side B repeats side A's electronic-product handling and writes ListSizesB
                    // and COptionsB.
                    PIDElectronicProductFallback = importedCylinder.PIDElecProductBHW;

                    if (PIDElectronicProductFallback == 0 || PIDElectronicProductFallback == 999999999 || PIDElectronicProductFallback == 999999998)
                    {
                        if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDElectronicProductFallback = importedCylinder.PIDElecProductB;
                        }
                    }

                    c.COptionsB = new CLIQApi.Types.CLIQAPICOptions(new byte[8]);

                    if (PIDElectronicProductFallback > 0 && PIDElectronicProductFallback != 999999999 && PIDElectronicProductFallback != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 importedCKeyELECP;

                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(PIDElectronicProductFallback, out importedCKeyELECP))
                        {
                            c.ListSizesB.LOAKMaxSize = importedCKeyELECP.LSLoak;
                            c.ListSizesB.LOUKMaxSize = importedCKeyELECP.LSLouk;
                            c.ListSizesB.NATMaxSize = importedCKeyELECP.LSNat;
                            c.ListSizesB.FATMaxSize = importedCKeyELECP.LSFat;
                            c.ListSizesB.SysLogMaxSize = importedCKeyELECP.LSSysLog;

                            byte[] precnfParts = new byte[8];

                            for (Int32 j = 0; j < importedCKeyELECP.COptions.Length; j++)
                            {
                                if (importedCKeyELECP.COptions[j] != 0)
                                {
                                    precnfParts[j] = (byte)(importedCKeyELECP.COptions[j] - 1);
                                }
                            }

                            c.COptionsB = new CLIQApi.Types.CLIQAPICOptions(precnfParts);
                        }
                        else
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["Electronic Product"] + " B", PIDElectronicProductFallback.ToString());

                            continue;
                        }
                    }

                    // GroupSIDWrong, quantity and lock type are copied straight from the record
                    // with no validation.
                    c.GroupSIDWrong = importedCylinder.GroupSIDWrong;

                    c.AccessesIndex = accessesIndex;

                    c.CylQuantity = importedCylinder.Qty;
                    c.LockType = importedCylinder.LockType;

                    // The cylinder is created through ICylindersTransceiver only after every
                    // validation step has passed, so skipped records never reach storage.
                    ServiceLocator.Current.GetService<ICylindersTransceiver>().CreateCylinder(c);

                    // The imported-cylinder count and accessesIndex advance only here. Because of
                    // this, the next created cylinder gets the following Position and
                    // AccessesIndex.
                    AdapterContext.ImportedCylinders++;

                    accessesIndex++;

                    // Both lookups are keyed by the file's XBlock. One maps to the created
                    // Cylinder and the other to its new AccessesIndex, which ties the file's index
                    // to the one assigned here.
                    AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.Add(importedCylinder.XBlock, c);
                    AdapterContext.ImportedData.Lookups.CylinderAccessesIndexConversor.Add(importedCylinder.XBlock, c.AccessesIndex);

                    // A creation event stamped with the current time and the context's MasterCKey
                    // is generated for each created cylinder.
                    ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderImportCreationEvent(c, DateTime.Now, AdapterContext.MasterCKey);

                    // The log manager is fetched again on each pass, separately from the
                    // LogManager used for technical messages.
                    ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                    // Mechanical cylinders are logged by MKS, name and marking. Electronic ones
                    // are logged by company code, system number, FCode, and both sides' group and
                    // UID, all with the Import action.
                    if (CylinderIsMechanical(c))
                    {
                        logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "Cylinder", Managers.Logs.Types.LogBusinessEntityType.Cylinder, new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, c.Name, c.Marking), Managers.Logs.Types.LogBusinessAction.Import));
                    }
                    else
                    {
                        logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "Cylinder", Managers.Logs.Types.LogBusinessEntityType.Cylinder, new Managers.Logs.LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(CLIQ.CLIQObjects.AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(c.CLIQFCode).ToLogBusiness(), c.CLIQGroupA, c.CLIQGroupB, c.CLIQUIDA, c.CLIQUIDB), Managers.Logs.Types.LogBusinessAction.Import));
                    }

                    // ImportedCount matches the number of cylinders created here; skipped records
                    // are counted by SkipElement instead.
                    AdapterContext.Issues.ImportedCount++;
                }
            }
            catch (Exception E)
            {
                // The message names the record at index i, the one being processed when the
                // failure happened. The exception is then rethrown, so remaining records are not
                // processed, and cylinders already created earlier in the loop stay in place.
                LogManager.LogError("Exception generated when trying to Save Cylinder " + AdapterContext.ImportedData.Cylinders[i].CylMark + " with PID " + AdapterContext.ImportedData.Cylinders[i].PID);

                throw E;
            }
        }



        /// <summary>
        /// Merges the file's cylinders into an existing system. Each record is matched to a stored
        /// cylinder first by external ID and then by CLIQ identity; if nothing matches, a new
        /// cylinder is created. Existing cylinders that are not Planned keep their stored values
        /// and only have empty fields filled. New cylinders and Planned cylinders take their values
        /// from the file. The list is used in its current order, not sorted.
        /// </summary>
        public void Update()
        {
            LogManager.LogTechnical("Updating cylinders from ELS file ...");

            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            Int32 cylindersCount = AdapterContext.ImportedData.Cylinders.Count;

            // The progress bar is driven the same way as in Save, but under the UpdateELS task ID.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, cylindersCount, 0);

            Int32 accessesAdded = 1;

            Int32 i = 0;

            try
            {

                for (i = 0; i < cylindersCount; i++)
                {
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);

                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, cylindersCount, i + 1);

                    SGUFISectionCylinders_1_20 importedCylinder = AdapterContext.ImportedData.Cylinders[i];
                   
                    Boolean isNew = false;

                    Boolean isPlanned = false;

                    CylinderStatus currentCylinderStatus = CylinderStatus.None;

                    // The first match attempt uses the PID text that Save and Update store in
                    // IDExternal.
                    Cylinder c = cylindersService.GetCylinderByExternalID(AdapterContext.IDSystem, importedCylinder.PID.ToString());

                    if (c == null)
                    {
                        // The second match attempt, by CLIQ group and UID on side A, runs only
                        // when both values are non-zero. A record with either value 0 can only
                        // match by external ID.
                        if (importedCylinder.HWGRIDA != 0)
                        {
                            if (importedCylinder.HWUIDA != 0)
                            {
                                c = cylindersService.GetCylinderByCLIQIdentity(AdapterContext.IDSystem, importedCylinder.HWGRIDA, importedCylinder.HWUIDA);
                            }
                        }
                    }

                    // isNew and isPlanned drive every field decision below. isPlanned reflects the
                    // stored status before this record changes anything.
                    if (c == null)
                    {
                        isNew = true;

                        c = new Cylinder();
                    }
                    else
                    {
                        isPlanned = c.Status == CylinderStatus.Planned;
                    }

                    if (isNew)
                    {
                        c.IDSystem = AdapterContext.IDSystem;
                    }

                    // A new cylinder's ID comes from GetNextIDCylinder, followed at once by
                    // UpdateSystemCounters. This happens before validation, so a new record that
                    // is skipped later still uses up an ID.
                    if (isNew)
                    {
                        c.ID = systemCountersService.GetNextIDCylinder(c.IDSystem);

                        systemCountersService.UpdateSystemCounters();
                    }

                    if (isNew)
                    {
                        c.IDExternal = importedCylinder.PID.ToString();
                    }

                    // This pattern repeats for Name, SecondName, Marking, AltMarking,
                    // ArticleNumber, Color, LengthA, LengthB and Notes. An existing, non-planned
                    // cylinder only gets the file value when its own field is empty; new and
                    // Planned cylinders always take the file value.
                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.Name) == true)
                        {
                            c.Name = GetString(importedCylinder.CylName, DataModelSizes.Cylinders.Name);
                        }
                    }
                    else
                    {
                        c.Name = GetString(importedCylinder.CylName, DataModelSizes.Cylinders.Name);
                    }

                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.SecondName) == true)
                        {
                            c.SecondName = GetString(importedCylinder.SecondName, DataModelSizes.Cylinders.SecondName);
                        }
                    }
                    else
                    {
                        c.SecondName = GetString(importedCylinder.SecondName, DataModelSizes.Cylinders.SecondName);
                    }

                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.Marking) == true)
                        {
                            c.Marking = GetString(importedCylinder.CylMark, DataModelSizes.Cylinders.Marking);
                        }
                    }
                    else
                    {
                        c.Marking = GetString(importedCylinder.CylMark, DataModelSizes.Cylinders.Marking);
                    }

                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.AltMarking) == true)
                        {
                            c.AltMarking = GetString(importedCylinder.AltCylMark, DataModelSizes.Cylinders.AltMarking);
                        }
                    }
                    else
                    {
                        c.AltMarking = GetString(importedCylinder.AltCylMark, DataModelSizes.Cylinders.AltMarking);
                    }

                    // ArticleNumber uses the same CylTypeName and LockType combination as Save.
                    // For an existing non-planned cylinder it is only computed when the stored
                    // ArticleNumber is empty.
                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.ArticleNumber) == true)
                        {
                            if (IsEmptyField(importedCylinder.CylTypeName) == false)
                            {
                                if (IsEmptyField(importedCylinder.LockType) == false)
                                {
                                    c.ArticleNumber = GetString(importedCylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber) + " " + GetString(importedCylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                                }
                            }

                            if (IsEmptyField(importedCylinder.CylTypeName) == false)
                            {
                                if (IsEmptyField(importedCylinder.LockType) == true)
                                {
                                    c.ArticleNumber = GetString(importedCylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber);
                                }
                            }

                            if (IsEmptyField(importedCylinder.CylTypeName) == true)
                            {
                                if (IsEmptyField(importedCylinder.LockType) == false)
                                {
                                    c.ArticleNumber = GetString(importedCylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (IsEmptyField(importedCylinder.CylTypeName) == false)
                        {
                            if (IsEmptyField(importedCylinder.LockType) == false)
                            {
                                c.ArticleNumber = GetString(importedCylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber) + " " + GetString(importedCylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                            }
                        }

                        if (IsEmptyField(importedCylinder.CylTypeName) == false)
                        {
                            if (IsEmptyField(importedCylinder.LockType) == true)
                            {
                                c.ArticleNumber = GetString(importedCylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber);
                            }
                        }

                        if (IsEmptyField(importedCylinder.CylTypeName) == true)
                        {
                            if (IsEmptyField(importedCylinder.LockType) == false)
                            {
                                c.ArticleNumber = GetString(importedCylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                            }
                        }
                    }

                    // The status before any change is kept so that, after saving, a status-change
                    // event can be raised when the merge altered it.
                    currentCylinderStatus = c.Status;

                    // New cylinders get the same status rules as in Save: InStock, then Planned
                    // when FuturePlanned is set, then Broken when DeletedStatus is 1.
                    if (isNew)
                    {
                        c.Status = CylinderStatus.InStock;

                        if (importedCylinder.FuturePlanned)
                        {
                            c.Status = CylinderStatus.Planned;
                        }

                        if (importedCylinder.DeletedStatus == 1)
                        {
                            c.Status = CylinderStatus.Broken;
                        }
                    }
                    else
                    {
                        // An existing Planned cylinder moves to InStock once the file no longer
                        // flags it as FuturePlanned. In this block, an existing non-planned
                        // cylinder's status is not touched, and DeletedStatus is ignored.
                        if (isPlanned)
                        {
                            if (importedCylinder.FuturePlanned == false)
                            {
                                c.Status = CylinderStatus.InStock;
                            }
                        }
                    }

                    // New and Planned cylinders always take the type from the file. Other existing
                    // cylinders take it only while their stored type is None. The type decides the
                    // mechanical and electronic checks that follow.
                    if (isNew | isPlanned)
                    {
                        c.Type = SGUFICylinderCLIQTypeToCylinderType(importedCylinder.CLIQType);
                    }
                    
                    if (isNew == false && isPlanned == false)
                    {
                        if (c.Type == CylinderType.None)
                        {
                            c.Type = SGUFICylinderCLIQTypeToCylinderType(importedCylinder.CLIQType);
                        }
                    }

                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.Color) == true)
                        {
                            c.Color = GetString(importedCylinder.Colour, DataModelSizes.Cylinders.Color);
                        }
                    }
                    else
                    {
                        c.Color = GetString(importedCylinder.Colour, DataModelSizes.Cylinders.Color);
                    }



                    

                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.LengthA) == true)
                        {
                            c.LengthA = GetCylinderLengthATrimmmed(importedCylinder);
                        }
                    }
                    else
                    {
                        c.LengthA = GetCylinderLengthATrimmmed(importedCylinder);
                    }


                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.LengthB) == true)
                        {
                            c.LengthB = GetCylinderLengthBTrimmmed(importedCylinder);
                        }
                    }
                    else
                    {
                        c.LengthB = GetCylinderLengthBTrimmmed(importedCylinder);
                    }

                    if(isNew)
                    {
                        c.IDCylinderGroup = 0;

                        if (c.IDCylinderGroup != 0)
                        {
                            Int32 idCylinderGroup = 0;

                            if (AdapterContext.ImportedData.Lookups.IDs.IDCylinderGroups.TryGetValue(c.IDCylinderGroup, out idCylinderGroup) == false)
                            {
                                LogManager.LogException(new CustomExceptions.Cylinders.CylindersImportingInvalidDataException(c.IDCylinderGroup.ToString(), "GroupID", c.IDCylinderGroup.ToString()));

                                throw new CustomExceptions.Cylinders.CylindersImportingInvalidDataException(c.IDCylinderGroup.ToString(), "GroupID", c.IDCylinderGroup.ToString());
                            }

                            c.IDCylinderGroup = idCylinderGroup;
                        }
                    }

                    if (isNew)
                    {
                        // A new cylinder is placed after everything already in the system. For
                        // example, with 10 cylinders and 3 cylinder groups, Position becomes 14.
                        // Both counts are taken before CreateCylinder, so the new cylinder is not
                        // part of them.
                        c.Position = cylindersService.CountCylinders(c.IDSystem) + cylinderGroupsService.CountCylinderGroups(c.IDSystem) + 1;
                    }

                    // Notes follow the fill-if-empty rule, with no size limit passed to GetString.
                    if (isNew == false && isPlanned == false)
                    {
                        if (IsEmptyField(c.Notes) == true)
                        {
                            c.Notes = GetString(importedCylinder.AdditionalInfo);
                        }
                    }
                    else
                    {
                        c.Notes = GetString(importedCylinder.AdditionalInfo); 
                    }

                    // CreationMode is set only for new cylinders; existing cylinders keep their
                    // stored mode.
                    if(isNew)
                    {
                        c.CreationMode = CylinderCreationMode.Imported;
                    }


                    // ASICVersion is overwritten from the file for every matched or new cylinder,
                    // whatever its status.
                    c.ASICVersion = 1;

                    if (importedCylinder.ASIC2)
                    {
                        c.ASICVersion = 2;
                    }



                    // Electronic types must map to NormalLock, otherwise the record is skipped. A
                    // Planned cylinder whose type is mechanical has its FCode cleared to None.
                    // Other mechanical cylinders keep their stored FCode.
                    if (CylinderIsMechanical(c) == false)
                    {
                        c.CLIQFCode = SGUFFICylinderDeviceTypeToCLIQFCode(importedCylinder.DeviceType);

                        if (c.CLIQFCode != CLIQApi.Types.CLIQAPIFCode.NormalLock)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Cylinder code is not normal"], c.CLIQFCode.ToString());

                            continue;
                        }
                    }
                    else
                    {
                        if(isPlanned)
                        {
                            c.CLIQFCode = CLIQApi.Types.CLIQAPIFCode.None;
                        }
                    }


                    // Programming modes are always overwritten from the file and checked as in
                    // Save. Only NonProgrammed and Functional are accepted on each side.
                    c.ProgrammedModeA = GetProgrammingMode(importedCylinder.ProgrammedModeA);

                    if (c.ProgrammedModeA != CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                    {
                        if (c.ProgrammedModeA != CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Programming Mode"] + " A", c.ProgrammedModeA.ToString());

                            continue;
                        }
                    }

                    c.ProgrammedModeB = GetProgrammingMode(importedCylinder.ProgrammedModeB);

                    if (c.ProgrammedModeB != CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                    {
                        if (c.ProgrammedModeB != CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Programming Mode"] + " B", c.ProgrammedModeB.ToString());

                            continue;
                        }
                    }



                    // As in Save, an electronic cylinder with neither side programmed is set to
                    // Planned. This applies to new and existing cylinders alike.
                    if (CylinderIsMechanical(c) == false)
                    {
                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                        {
                            if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.NonProgrammed)
                            {
                                c.Status = CylinderStatus.Planned;
                            }
                        }
                    }



                    // UpdateAccessesOnImport is true only for an existing cylinder that was
                    // Planned and is no longer Planned after the merge, for example when the file
                    // drops FuturePlanned and a side is Functional. Every other case sets it to
                    // false.
                    if(isNew == false && isPlanned == true)
                    {
                        if(c.Status != CylinderStatus.Planned)
                        {
                            c.UpdateAccessesOnImport = true;
                        }
                        else
                        {
                            c.UpdateAccessesOnImport = false;
                        }
                    }
                    else
                    {
                        c.UpdateAccessesOnImport = false;
                    }

                    // Group and UID values come from the file only for new cylinders, or for
                    // existing ones whose stored value is 0. They are validated only when taken
                    // from the file, so an existing non-zero identity is kept as it is.
                    if (isNew || c.CLIQGroupA == 0)
                    {
                        c.CLIQGroupA = importedCylinder.HWGRIDA;

                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            if (c.CLIQGroupA <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQGroup"] + " A", c.CLIQGroupA.ToString());

                                continue;
                            }

                        }
                    }

                    if (isNew || c.CLIQGroupB == 0)
                    {
                        c.CLIQGroupB = importedCylinder.HWGRIDB;

                        if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            if (c.CLIQGroupB <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQGroup"] + " B", c.CLIQGroupB.ToString());

                                continue;
                            }
                        }
                    }

                    if (isNew || c.CLIQUIDA == 0)
                    {
                        c.CLIQUIDA = importedCylinder.HWUIDA;

                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            if (c.CLIQUIDA <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQUID"] + " A", c.CLIQUIDA.ToString());

                                continue;
                            }
                        }
                    }

                    if (isNew || c.CLIQUIDB == 0)
                    {
                        c.CLIQUIDB = importedCylinder.HWUIDB;

                        if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            if (c.CLIQUIDB <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["Invalid CLIQUID"] + " B", c.CLIQUIDB.ToString());

                                continue;
                            }
                        }
                    }

                    // Firmware selection matches Save, but here 999999999 is also excluded from
                    // the lookup. A missing firmware throws instead of falling back to 0.0.0, and
                    // the catch rethrows it, stopping the remaining records.
                    Int32 PIDFirmwareFallback = importedCylinder.PIDFirmwareAHW;

                    if (PIDFirmwareFallback == 0 || PIDFirmwareFallback == 999999999)
                    {
                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDFirmwareFallback = importedCylinder.PIDFirmwareA;
                        }
                    }


                    if (PIDFirmwareFallback > 0 && PIDFirmwareFallback != 999999999)
                    {
                        SGUFISectionFirmwares_1_15 importedFirmware = null;

                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(PIDFirmwareFallback, out importedFirmware))
                        {
                            c.FirmwareVersionA = new FirmwareVersion(importedFirmware.MajorVersion, importedFirmware.MinorVersion, importedFirmware.VersionStamp);
                        }
                        else
                        {
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Cylinder", importedCylinder.PID.ToString(), "A:PIDFirmware", PIDFirmwareFallback.ToString()));

                            throw new FirmwaresMissingFirmwareException("Cylinder", importedCylinder.PID.ToString(), "A:PIDFirmware", PIDFirmwareFallback.ToString());
                        }
                    }
                    else
                    {
                        c.FirmwareVersionA = new FirmwareVersion();
                    }



                    // Side B uses the same firmware rule with PIDFirmwareBHW and PIDFirmwareB, and
                    // also throws when the firmware entry is missing.
                    PIDFirmwareFallback = importedCylinder.PIDFirmwareBHW;

                    if (PIDFirmwareFallback == 0 || PIDFirmwareFallback == 999999999)
                    {
                        if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDFirmwareFallback = importedCylinder.PIDFirmwareB;
                        }
                    }

                     if (PIDFirmwareFallback > 0 && PIDFirmwareFallback != 999999999)
                     {
                       SGUFISectionFirmwares_1_15 importedFirmware = null;

                       if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(PIDFirmwareFallback, out importedFirmware))
                      {
                         c.FirmwareVersionB = new FirmwareVersion(importedFirmware.MajorVersion, importedFirmware.MinorVersion, importedFirmware.VersionStamp);
                      }
                      else
                      {
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Cylinder", importedCylinder.PID.ToString(), "B:PIDFirmware", PIDFirmwareFallback.ToString()));

                            throw new FirmwaresMissingFirmwareException("Cylinder", importedCylinder.PID.ToString(), "B:PIDFirmware", PIDFirmwareFallback.ToString());
                       }
                }
                else
                {
                     c.FirmwareVersionB = new FirmwareVersion();
                }


                    // Side A's electronic-product PID is chosen as in Save: the HW field first,
                    // then PIDElecProductA when the HW value is 0, 999999999 or 999999998 and side
                    // A is Functional.
                    Int32 PIDElectronicProductFallback = importedCylinder.PIDElecProductAHW;

                    if (PIDElectronicProductFallback == 0 || PIDElectronicProductFallback == 999999999 || PIDElectronicProductFallback == 999999998)
                    {
                        if (c.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDElectronicProductFallback = importedCylinder.PIDElecProductA;
                        }
                    }

                    // Existing options are kept when present; only a null COptionsA is replaced by
                    // eight zero bytes. A matched cylinder without a usable product PID therefore
                    // retains its stored options.
                    c.COptionsA = c.COptionsA ?? new CLIQApi.Types.CLIQAPICOptions(new byte[8]);

                    if (PIDElectronicProductFallback > 0 && PIDElectronicProductFallback != 999999999 && PIDElectronicProductFallback != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 importedCKeyELECP;

                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(PIDElectronicProductFallback, out importedCKeyELECP))
                        {
                            // New cylinders, and existing ones whose LOAKMaxSize is 0, take both
                            // the list sizes and the shifted COptions from the product. Otherwise
                            // the list sizes are still overwritten, but the stored COptions are
                            // left unchanged.
                            if (isNew || c.ListSizesA.LOAKMaxSize == 0)
                            {
                                c.ListSizesA.LOAKMaxSize = importedCKeyELECP.LSLoak;
                                c.ListSizesA.LOUKMaxSize = importedCKeyELECP.LSLouk;
                                c.ListSizesA.NATMaxSize = importedCKeyELECP.LSNat;
                                c.ListSizesA.FATMaxSize = importedCKeyELECP.LSFat;
                                c.ListSizesA.SysLogMaxSize = importedCKeyELECP.LSSysLog;


                                byte[] precnfParts = new byte[8];

                                for (Int32 j = 0; j < importedCKeyELECP.COptions.Length; j++)
                                {
                                    if (importedCKeyELECP.COptions[j] != 0)
                                    {
                                        precnfParts[j] = (byte)(importedCKeyELECP.COptions[j] - 1);
                                    }
                                }

                                c.COptionsA = new CLIQApi.Types.CLIQAPICOptions(precnfParts);

                            }
                            else
                            {
                                c.ListSizesA.LOAKMaxSize = importedCKeyELECP.LSLoak;
                                c.ListSizesA.LOUKMaxSize = importedCKeyELECP.LSLouk;
                                c.ListSizesA.NATMaxSize = importedCKeyELECP.LSNat;
                                c.ListSizesA.FATMaxSize = importedCKeyELECP.LSFat;
                                c.ListSizesA.SysLogMaxSize = importedCKeyELECP.LSSysLog;
                                //SKIP COptions
                            }

                        }
                        else
                        {
                            // A product PID that cannot be found skips the record. The reported
                            // value here is the side's list sizes as text, not the PID.
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["Electronic Product"] + " A", c.ListSizesA.ToString());

                            continue;
                        }
                    }

                    // Side B repeats side A's electronic-product handling and writes ListSizesB
                    // and COptionsB.
                    PIDElectronicProductFallback = importedCylinder.PIDElecProductBHW;

                    if (PIDElectronicProductFallback == 0 || PIDElectronicProductFallback == 999999999 || PIDElectronicProductFallback == 999999998)
                    {
                        if (c.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                        {
                            PIDElectronicProductFallback = importedCylinder.PIDElecProductB;
                        }
                    }

                    c.COptionsB = c.COptionsB ?? new CLIQApi.Types.CLIQAPICOptions(new byte[8]);

                    if (PIDElectronicProductFallback > 0 && PIDElectronicProductFallback != 999999999 && PIDElectronicProductFallback != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 importedCKeyELECP;

                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(PIDElectronicProductFallback, out importedCKeyELECP))
                        {
                            if (isNew || c.ListSizesB.LOAKMaxSize == 0)
                            {
                                c.ListSizesB.LOAKMaxSize = importedCKeyELECP.LSLoak;
                                c.ListSizesB.LOUKMaxSize = importedCKeyELECP.LSLouk;
                                c.ListSizesB.NATMaxSize = importedCKeyELECP.LSNat;
                                c.ListSizesB.FATMaxSize = importedCKeyELECP.LSFat;
                                c.ListSizesB.SysLogMaxSize = importedCKeyELECP.LSSysLog;


                                byte[] precnfParts = new byte[8];

                                for (Int32 j = 0; j < importedCKeyELECP.COptions.Length; j++)
                                {
                                    if (importedCKeyELECP.COptions[j] != 0)
                                    {
                                        precnfParts[j] = (byte)(importedCKeyELECP.COptions[j] - 1);
                                    }
                                }

                                c.COptionsB = new CLIQApi.Types.CLIQAPICOptions(precnfParts);

                            }
                            else
                            {
                                c.ListSizesB.LOAKMaxSize = importedCKeyELECP.LSLoak;
                                c.ListSizesB.LOUKMaxSize = importedCKeyELECP.LSLouk;
                                c.ListSizesB.NATMaxSize = importedCKeyELECP.LSNat;
                                c.ListSizesB.FATMaxSize = importedCKeyELECP.LSFat;
                                c.ListSizesB.SysLogMaxSize = importedCKeyELECP.LSSysLog;
                                //SKIP COptions
                            }

                        }
                        else
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["Electronic Product"] + " B", c.ListSizesB.ToString());

                            continue;
                        }
                    }

                    // These three fields are overwritten from the file for every new or matched
                    // cylinder, with no fill-if-empty rule.
                    c.GroupSIDWrong = importedCylinder.GroupSIDWrong;

                    c.CylQuantity = importedCylinder.Qty;

                    c.LockType = importedCylinder.LockType;




                    // Only new cylinders draw an AccessesIndex from the system counter, followed
                    // by UpdateSystemCounters. Existing cylinders keep the index they already
                    // have.
                    if (isNew)
                    {
                        c.AccessesIndex = systemCountersService.GetNextCylinderAccessesIndex(c.IDSystem);

                        systemCountersService.UpdateSystemCounters();
                    }

                    // New cylinders are created and added to CylindersAdded; matched ones are
                    // updated. A skipped record reaches neither call.
                    if (isNew)
                    {
                        cylindersService.CreateCylinder(c);

                        AdapterContext.ImportedData.Lookups.CylindersAdded.Add(c);

                        AdapterContext.ImportedCylinders++;


                        // accessesAdded is only incremented here.
                        accessesAdded++;
                    }
                    else
                    {
                        cylindersService.UpdateCylinder(c);
                    }

                    // Both lookups get an entry keyed by XBlock for every cylinder that is saved,
                    // new or existing, mapping the file index to the cylinder and to its
                    // AccessesIndex.
                    AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.Add(importedCylinder.XBlock, c);
                    AdapterContext.ImportedData.Lookups.CylinderAccessesIndexConversor.Add(importedCylinder.XBlock, c.AccessesIndex);

                    if (isNew)
                    {
                        ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderImportCreationEvent(c, DateTime.Now, AdapterContext.MasterCKey);

                        AdapterContext.Issues.ImportedCount++;
                    }
                    else
                    {
                        // For an existing cylinder, the import-creation event is deleted and
                        // generated again with the current time. A separate status-change event
                        // follows when the status differs from the one captured before the merge,
                        // for example Planned to InStock.
                        IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();

                        eventActions.DeleteCylinderImportCreationEvent(c);
                        eventActions.GenerateCylinderImportCreationEvent(c, DateTime.Now, AdapterContext.MasterCKey);

                        if (currentCylinderStatus != c.Status)
                        {
                            eventActions.GenerateCylinderStatusChangeEvent(c, DateTime.Now, AdapterContext.MasterCKey, "");
                        }
                    }

                    ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                    // Business logs use ImportExtension for new cylinders and UpdateExtension for
                    // matched ones. Otherwise they carry the same mechanical or CLIQ identity
                    // details as in Save.
                    Managers.Logs.Types.LogBusinessAction action = Managers.Logs.Types.LogBusinessAction.UpdateExtension;

                    if (isNew)
                    {
                        action = Managers.Logs.Types.LogBusinessAction.ImportExtension;
                    }

                    if (CylinderIsMechanical(c)) 
                    {
                        logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "Cylinder", Managers.Logs.Types.LogBusinessEntityType.Cylinder, new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, c.Name, c.Marking), action));
                    }
                    else
                    {
                        logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "Cylinder", Managers.Logs.Types.LogBusinessEntityType.Cylinder, new Managers.Logs.LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(CLIQ.CLIQObjects.AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(c.CLIQFCode).ToLogBusiness(), c.CLIQGroupA, c.CLIQGroupB, c.CLIQUIDA, c.CLIQUIDB), action));
                    }
                }

               
            }
            catch(Exception E)
            {
                // As in Save, the record at index i is named, then the exception is rethrown.
                // Cylinders created or updated earlier in the loop stay as they are.
                LogManager.LogError("Exception generated when trying to Save Cylinder " + AdapterContext.ImportedData.Cylinders[i].CylMark + " with PID " + AdapterContext.ImportedData.Cylinders[i].PID);

                throw E;
            }
        }



        /// <summary>
        /// Maps the file's CLIQType codes 2 through 9 onto the eight CylinderType members listed.
        /// Any other code, including 0 and 1, gives None, which CylinderIsMechanical then treats as
        /// mechanical.
        /// </summary>
        private CylinderType SGUFICylinderCLIQTypeToCylinderType(Int16 cliqType)
        {
            switch (cliqType)
            {
                case 2:
                    return CylinderType.M_;
                case 3:
                    return CylinderType._M;
                case 4:
                    return CylinderType.MM;
                case 5:
                    return CylinderType.E_;
                case 6:
                    return CylinderType._E;
                case 7:
                    return CylinderType.EM;
                case 8:
                    return CylinderType.ME;
                case 9:
                    return CylinderType.EE;
                default:
                    return CylinderType.None;
            }
        }



        /// <summary>
        /// Returns an empty string when LengthA is null or contains only whitespace; otherwise it
        /// returns the original untrimmed text. Trim is used only for the emptiness test. For
        /// example, " 30 " comes back as " 30 ", while "   " becomes "".
        /// </summary>
        private string GetCylinderLengthATrimmmed(SGUFISectionCylinders_1_20 importedCylinder)
        {
            if (importedCylinder.LengthA == null)
            {
                return "";
            }
            else if (String.IsNullOrEmpty(importedCylinder.LengthA.Trim()))
            {
                return "";
            }
            else
            {
                return importedCylinder.LengthA;
            }
        }



        /// <summary>
        /// Same rule as the LengthA helper, applied to LengthB: null or whitespace-only text gives
        /// "", and any other text is returned untrimmed.
        /// </summary>
        private string GetCylinderLengthBTrimmmed(SGUFISectionCylinders_1_20 importedCylinder)
        {
            if (importedCylinder.LengthB == null)
            {
                return "";
            }
            else if (String.IsNullOrEmpty(importedCylinder.LengthB.Trim()))
            {
                return "";
            }
            else
            {
                return importedCylinder.LengthB;
            }
        }



        /// <summary>
        /// Only device type 1 maps to NormalLock. Every other value yields Unknown, which both Save
        /// and Update reject by skipping the record.
        /// </summary>
        private CLIQApi.Types.CLIQAPIFCode SGUFFICylinderDeviceTypeToCLIQFCode(Int16 cliqType)
        {
            if (cliqType == 1)
            {
                return CLIQApi.Types.CLIQAPIFCode.NormalLock;
            }
            else
            {
                return CLIQApi.Types.CLIQAPIFCode.Unknown;
            }
        }



        /// <summary>
        /// Returns false only for E_, _E, EM, ME and EE. None, M_, _M and MM return true. As a
        /// result, a record with an unmapped CLIQType skips the FCode check and the forced-Planned
        /// rule.
        /// </summary>
        private Boolean CylinderIsMechanical(Cylinder cylinder)
        {
            CylinderType c = cylinder.Type;

            if(c == CylinderType.E_ || c == CylinderType._E)
            {
                return false;
            }

            if (c == CylinderType.EM || c == CylinderType.ME || c == CylinderType.EE)
            {
                return false;
            }

            return true;
        }



    }



    

}
