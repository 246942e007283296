/*
 * Answers the ICLIQLicenseManager license queries with fixed values instead of reading a license.
 * Load, install, backup and lock-ID tests report success, most feature checks return true, and the
 * multi-system and dealer checks return false. The one piece of state is CurrentMKS: a caller sets
 * it and GetDatabaseMKS hands it back unchanged. Expiration dates and lock-ID decryption throw
 * NotSupportedException, so callers must not reach them through this manager.
 */
using System;
using System.Collections.Generic;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.Base;

namespace ElvoTor.Managers.License
{
    public class DemoLicenseManager : ManagerBase, ICLIQLicenseManager
    {
        /// <summary>
        /// CLMID returns the CLM name. GetLicenseAvailableFeatures repeats the CLM to ImportExport
        /// names as literals, so changing a constant here does not change that list.
        /// </summary>
        private const string _SM_CLM_FEATURE_NAME = "CLM";
        private const string _SM_MULTY_SYSTEM_FEATURE_NAME = "MultiSystem";
        private const string _SM_APPROVER_FEATURE_NAME = "Approver";

        // Import plus CLIQ license
        private const string _SM_IMPORTPLUSCLIQ_FEATURE_NAME = "Import+CLIQ";

        // Import export license
        private const string _SM_IMPORT_EXPORT_FEATURE_NAME = "ImportExport";
        private const string _SM_PDF_REPORTS_FEATURE_NAME = "MechanicalElements";

        public string CLMID
        {
            get
            {
                return _SM_CLM_FEATURE_NAME;
            }
        }

        /// <summary>
        /// Backing field for CurrentMKS. It stays null until a caller assigns it, and
        /// GetDatabaseMKS returns it as is.
        /// </summary>
        private string _currentMKS;
        public string CurrentMKS
        {
            get
            {
                return _currentMKS;
            }
            set
            {
                _currentMKS = value;
            }
        }

        /// <summary>
        /// Always true, so callers see a license as loaded even if Initialize or LoadLicense is
        /// never called.
        /// </summary>
        public bool LicenseLoaded
        {
            get
            {
                return true;
            }
        }

        public bool Initialize()
        {
            return true;
        }

        public bool IsLicenseFileFound()
        {
            return true;
        }

        public bool LoadLicense()
        {
            return true;
        }

        public List<string> GetLicenseAvailableFeatures()
        {
            // Builds a new list on each call, so a caller may change it without affecting later
            // calls. It holds five names and leaves out "MechanicalElements".
            return new List<string>() { "CLM", "MultiSystem", "Approver", "Import+CLIQ", "ImportExport" };
        }

        /// <summary>
        /// Both lock-ID tests accept any input, including a null or empty array.
        /// </summary>
        public bool TestLicenseCustomLockID(byte[] databaseCustomLockID)
        {
            return true;
        }

        public bool TestLicenseCustomLockID()
        {
            return true;
        }

        /// <summary>
        /// Always returns an empty array, so the result carries nothing derived from mks.
        /// </summary>
        public byte[] GenerateDatabaseCustomLockID(string mks)
        {
            return new byte[] { };
        }

        public bool InstallLicense(string licenseFilePath)
        {
            return true;
        }

        public bool UninstallLicense()
        {
            return true;
        }

        public string GetDatabaseMKS()
        {
            return CurrentMKS;
        }

        public bool CheckIfCLMFeatureActivated()
        {
            return true;
        }

        /// <summary>
        /// Both multi-system checks here return false, so code that branches on them always takes
        /// the unlicensed branch.
        /// </summary>
        public bool CheckIfMultiSystemFeatureActivated()
        {
            return false;
        }

        public bool DoLicenseFileBackup()
        {
            return true;
        }

        public bool DeleteLicenceFileBackup()
        {
            return true;
        }
        public bool RestoreLicenseFileBackup()
        {
            return true;
        }

        public bool IsCLMLicensed()
        {
            return true;
        }

        public bool IsMultiSystemLicensed()
        {
            return false;
        }

        public bool IsApproverCKeyLicensed()
        {
            return true;
        }

        public bool IsForeignSystemsManagementLicensed()
        {
            return true;
        }

        public bool IsExportToExcelLicensed()
        {
            return true;
        }

        public bool IsImportExportLicensed()
        {
            return true;
        }

        public bool IsImportPlusCLIQLicensed()
        {
            return true;
        }

        /// <summary>
        /// Throws for every feature name, so no expiration is modelled.
        /// </summary>
        public DateTime FeatureExpirationDate(string featureName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws for any input, null included.
        /// </summary>
        public string DecryptDBLockingID(byte[] customLockingID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The dealer check is also fixed to false.
        /// </summary>
        public bool IsDealerVersionLicensed()
        {
            return false;
        }

        public bool IsRemoteLicensed()
        {
            return true;
        }      

        /// <summary>
        /// Returns the fixed count 3 regardless of any state.
        /// </summary>
        public int GetMaxAvailableWPD()
        {
            return 3;
        }
    }
}
