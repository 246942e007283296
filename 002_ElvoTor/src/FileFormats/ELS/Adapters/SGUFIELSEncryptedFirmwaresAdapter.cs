/*
 * Imports encrypted firmware sections from an SGUFI import into the stored encrypted firmwares of
 * the target system, either as a first save or as an update. Save and Update both walk
 * AdapterContext.ImportedData.EncryptedFirmwares in order, reporting progress and checking for
 * cancellation before each element. Each section's numeric type code is mapped to one of four
 * firmware kinds, and a version comparison decides whether the section replaces what is held for
 * that kind. Save collects one in-memory record per kind and persists the filled ones after the
 * loop. Update works against stored records, creating or updating per section, and logs and
 * broadcasts a change each time it writes.
 */
using System;
using System.Linq;

using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Systems;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// The base class supplies AdapterContext, LogManager, LanguageManager and SkipElement; the
    /// context provides both the parsed sections and the IDSystem that every written record is
    /// bound to.
    /// </summary>
    public class SGUFIELSEncryptedFirmwaresAdapter : SGUFIELSAdapterBase
    {
        public SGUFIELSEncryptedFirmwaresAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        public void Save()
        {
            LogManager.LogTechnical("Saving EncryptedFirmwares from SGUFI.");

            // One accumulator per kind, so several sections of the same kind collapse into a
            // single record. A record whose Firmware is null or empty counts as empty, and
            // CheckFirmwareVersion accepts any section against an empty record. For example, Key
            // 1.2.5 followed by Key 1.2.3 leaves 1.2.5, because the second section loses on build
            // (3 < 5).
            EncryptedFirmware key = new EncryptedFirmware();
            EncryptedFirmware cylinder = new EncryptedFirmware();
            EncryptedFirmware cKey = new EncryptedFirmware();
            EncryptedFirmware downloader = new EncryptedFirmware();

            int iTotalElements = AdapterContext.ImportedData.EncryptedFirmwares.Count;

            // The bar is reset to 0 of iTotalElements before the loop. Inside the loop it is set
            // to i + 1 before the element is processed, so it shows the total while the last
            // element is still being handled.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, iTotalElements, 0);
            for (int i = 0; i < iTotalElements; i++)
            {
                // Runs before each element, so a pending cancel request is acted on between
                // elements rather than in the middle of one.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, iTotalElements, i + 1);

                SGUFISectionEncryptedFirmwares_1_0 sgufiFW = AdapterContext.ImportedData.EncryptedFirmwares[i];

                EncryptedFirmware elFW = null;
                // Codes that GetFirmwareType does not recognise come back as None, which selects
                // the skip branch below.
                EncryptedFirmwareType fwType = GetFirmwareType(sgufiFW.FirmwareType);
                bool bUpdateFW = false;

                switch (fwType)
                {
                    // elFW stays null and bUpdateFW stays false, so the copy block below is not
                    // reached for this section. The skip is reported with the section's PID as the
                    // element identifier.
                    case EncryptedFirmwareType.None:
                        {
                            SkipElement(FileFormatsImportIssueElementType.Firmware,
                                        "EncryptedFirmwareType",
                                        sgufiFW.PID.ToString(),
                                        FileFormatsImportIssueReason.WrongValue,
                                        LanguageManager["E_InvalidEncryptedFirmwareType"],
                                        fwType.ToString());
                            break;
                        }            

                    case EncryptedFirmwareType.Key:
                        {
                            elFW = key;
                            bUpdateFW = CheckFirmwareTypeExtension(elFW, sgufiFW);
                            break;
                        }

                    case EncryptedFirmwareType.Cylinder:
                        {
                            elFW = cylinder;
                            bUpdateFW = CheckFirmwareTypeExtension(elFW, sgufiFW);
                            break;
                        }

                    case EncryptedFirmwareType.CKey:
                        {
                            elFW = cKey;
                            bUpdateFW = CheckFirmwareTypeExtension(elFW, sgufiFW);
                            break;
                        }

                    case EncryptedFirmwareType.Downloader:
                        {
                            elFW = downloader;
                            bUpdateFW = CheckFirmwareTypeExtension(elFW, sgufiFW);
                            break;
                        }
                }

                // Copies the section into the selected accumulator when its version is equal to or
                // newer than what that accumulator already holds. A section carrying empty
                // firmware bytes is still copied, but it leaves the record empty, so a later
                // section of that kind is accepted regardless of its version.
                if (bUpdateFW)
                {
                    elFW.IDSystem = AdapterContext.IDSystem;
                    elFW.Type = fwType;
                    elFW.Version.Major = sgufiFW.MajorVersion;
                    elFW.Version.Minor = sgufiFW.MinorVersion;
                    elFW.Version.Stamp = sgufiFW.Build;
                    elFW.Firmware = sgufiFW.Firmware;
                }
            }

            // Services are resolved only after every section has been folded into the four
            // accumulators, so each kind is written at most once per Save.
            IEncryptedFirmwaresService service = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
            ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

            // A kind is created only if it ended up with non-empty firmware bytes. Kinds with no
            // sections, or whose last accepted section had empty bytes, are not written and not
            // logged.
            if (CheckEncryptedFirmware(key))
            {
                service.CreateEncryptedFirmware(key);
                // Each created firmware gets one business log entry with action Import. The entry
                // is identified by the custom identity that EncryptedFirmwareCustomIDGenerator
                // builds from the record just saved.
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                     AdapterContext.ImportedData.System.SystemNr,
                    "Import",
                    LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(key)),
                    LogBusinessAction.Import));
            }

            if (CheckEncryptedFirmware(cylinder))
            {
                service.CreateEncryptedFirmware(cylinder);
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr,
                    "Import",
                    LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(cylinder)),
                    LogBusinessAction.Import));
            }

            if (CheckEncryptedFirmware(cKey))
            {
                service.CreateEncryptedFirmware(cKey);
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr,
                    "Import",
                    LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(cKey)),
                    LogBusinessAction.Import));
            }

            if (CheckEncryptedFirmware(downloader))
            {
                service.CreateEncryptedFirmware(downloader);
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr,
                    "Import",
                    LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(downloader)),
                    LogBusinessAction.Import));
            }
        }

        /// <summary>
        /// Writes sections straight through the service instead of accumulating them, so every
        /// accepted section causes its own create or update, its own log entry and its own change
        /// message.
        /// </summary>
        public void Update()
        {
            LogManager.LogTechnical("Updating EncryptedFirmwares from SGUFI.");

            IEncryptedFirmwaresService service = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();

            // The system's firmwares are deleted only when the import carries at least one
            // section. An import with no firmware sections leaves the stored records untouched.
            if (AdapterContext.ImportedData.EncryptedFirmwares.Count > 0)
            {
                service.DeleteEncryptedFirmwaresBySystem(AdapterContext.IDSystem);
            }

            int iTotalElements = AdapterContext.ImportedData.EncryptedFirmwares.Count;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, iTotalElements, 0);
            for (int i = 0; i < iTotalElements; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, iTotalElements, i + 1);

                SGUFISectionEncryptedFirmwares_1_0 sgufiFW = AdapterContext.ImportedData.EncryptedFirmwares[i];

                EncryptedFirmwareType fwType = GetFirmwareType(sgufiFW.FirmwareType);
                bool bUpdateFW = false;

                // Unrecognised type codes are reported and skipped with continue, before any
                // lookup or write happens for that section.
                if (fwType == EncryptedFirmwareType.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.Firmware,
                                "EncryptedFirmwareType",
                                sgufiFW.PID.ToString(),
                                FileFormatsImportIssueReason.WrongValue,
                                LanguageManager["E_InvalidEncryptedFirmwareType"],
                                fwType.ToString());
                        continue;
                }

                bool bNew = false;
                // Looks up the stored record for this system and kind. When none is found, a fresh
                // record is bound to the system and type and marked new, and bUpdateFW is forced
                // true so the version check is bypassed.
                ElvoTor.DataModel.EncryptedFirmware elFW = service.GetEncryptedFirmwareByType(AdapterContext.IDSystem, fwType);
                if (elFW == null)
                {
                    elFW = new ElvoTor.DataModel.EncryptedFirmware();
                    elFW.IDSystem = AdapterContext.IDSystem;
                    elFW.Type = fwType;
                    bUpdateFW = true;
                    bNew = true;
                }

                // Existing records are overwritten only when the incoming version is equal or
                // higher, with the same rule as Save.
                if (!bUpdateFW)
                {
                    bUpdateFW = CheckFirmwareTypeExtension(elFW, sgufiFW);
                }

                if (bUpdateFW)
                {
                    elFW.Version.Major = sgufiFW.MajorVersion;
                    elFW.Version.Minor = sgufiFW.MinorVersion;
                    elFW.Version.Stamp = sgufiFW.Build;
                    elFW.Firmware = sgufiFW.Firmware;

                    ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                    // bNew decides between update and create, and the log action differs
                    // accordingly: UpdateExtension for an update, ImportExtension for a create.
                    // Both use the detail text "Import / Update".
                    if (!bNew)
                    {
                        service.UpdateEncryptedFirmware(elFW);
                        logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr,
                            "Import / Update",
                            LogBusinessEntityType.EncryptedFirmware,
                            new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(elFW)),
                            LogBusinessAction.UpdateExtension));
                    }
                    else
                    {
                        service.CreateEncryptedFirmware(elFW);
                        logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr,
                            "Import / Update",
                            LogBusinessEntityType.EncryptedFirmware,
                            new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(elFW)),
                            LogBusinessAction.ImportExtension));
                    }

                    // Sent once per written record inside the loop, not once per Update call, so
                    // listeners may receive several messages during one import.
                    IMessageManager manager = ServiceLocator.Current.GetService<IMessageManager>();
                    manager.Send(new EncryptedFirmwaresChangedMessage());

                }
            }
        }

        #region Utils

        /// <summary>
        /// Maps the raw short code to a kind, and two codes (32 and 64) both map to CKey. In Save,
        /// sections with either code therefore compete for the single cKey accumulator. Any other
        /// value, including 0 and negative numbers, yields None.
        /// </summary>
        private EncryptedFirmwareType GetFirmwareType(short firmwareType)
        {
            switch (firmwareType)
            {
                case 16:
                    {
                        return EncryptedFirmwareType.Downloader;
                    }

                case 32:
                case 64:
                    {
                        return EncryptedFirmwareType.CKey;
                    }

                case 65:
                    {
                        return EncryptedFirmwareType.Key;
                    }

                case 96:
                    {
                        return EncryptedFirmwareType.Cylinder;
                    }

                default:
                    {
                        return EncryptedFirmwareType.None;
                    }
            }
        }

        /// <summary>
        /// Accepts any firmware record despite the parameter name. A record counts as filled only
        /// if it is non-null and its Firmware is non-null with length greater than zero.
        /// </summary>
        private bool CheckEncryptedFirmware(EncryptedFirmware key)
        {
            if (key == null)
            {
                return false;
            }
            if (key.Firmware == null)
            {
                return false;
            }
            if (key.Firmware.Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares major, then minor, then build (stored as Stamp), returning at the first field
        /// that differs. It returns true when the incoming version is newer or equal, or when the
        /// stored record is empty. For example, stored 2.0.9 against incoming 2.1.0 returns true on
        /// minor (1 &gt; 0), while stored 2.1.0 against incoming 2.0.9 returns false. Equal
        /// versions return true, so an identical section is written again.
        /// </summary>
        private bool CheckFirmwareVersion(EncryptedFirmware encryptedFirmware, SGUFISectionEncryptedFirmwares_1_0 sgufiFW)
        {
            if (!CheckEncryptedFirmware(encryptedFirmware))
            {
                return true;
            }

            if (sgufiFW.MajorVersion > encryptedFirmware.Version.Major)
            {
                return true;
            }
            if (sgufiFW.MajorVersion < encryptedFirmware.Version.Major)
            {
                return false;
            }

            if (sgufiFW.MinorVersion > encryptedFirmware.Version.Minor)
            {
                return true;
            }
            if (sgufiFW.MinorVersion < encryptedFirmware.Version.Minor)
            {
                return false;
            }

            if (sgufiFW.Build > encryptedFirmware.Version.Stamp)
            {
                return true;
            }
            if (sgufiFW.Build < encryptedFirmware.Version.Stamp)
            {
                return false;
            }

            if (sgufiFW.MajorVersion == encryptedFirmware.Version.Major &&
                sgufiFW.MinorVersion == encryptedFirmware.Version.Minor &&
                sgufiFW.Build == encryptedFirmware.Version.Stamp)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Single decision point used by both Save and Update for whether a section replaces a
        /// record. It currently delegates entirely to the version comparison.
        /// </summary>
        private bool CheckFirmwareTypeExtension(EncryptedFirmware encryptedFirmware, SGUFISectionEncryptedFirmwares_1_0 sgufiFW)
        {
            return CheckFirmwareVersion(encryptedFirmware, sgufiFW);
        }

        #endregion
    }
}
