// Stand-in for the licensing library of the normal mode, which can't be had here: it finds no
// licence, installs none and refuses every feature.
using System;
using System.Collections.Generic;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.License.Interfaces;

namespace ElvoTor.Managers.License
{
    /// <summary>
    /// Licence manager of the normal mode.
    /// </summary>
    public class CLIQLicenseManager : ManagerBase, ICLIQLicenseManager
    {
        #region Properties

        /// <summary>
        /// Nothing in this class sets it; GetDatabaseMKS returns whatever a caller last stored, or
        /// null before that.
        /// </summary>
        public string CurrentMKS { get; set; }

        /// <summary>
        /// A fixed text, the same on every call.
        /// </summary>
        public string CLMID
        {
            get
            {
                return "CLM";
            }
        }

        /// <summary>
        /// Always false, matching LoadLicense, which never reports a loaded licence.
        /// </summary>
        public bool LicenseLoaded
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Public Methods

        public bool IsLicenseFileFound()
        {
            return false;
        }

        public bool LoadLicense()
        {
            return false;
        }

        /// <summary>
        /// A new empty list on each call, so a caller that adds to it changes no shared state.
        /// </summary>
        public List<string> GetLicenseAvailableFeatures()
        {
            return new List<string>();
        }

        /// <summary>
        /// Both overloads return false whatever lock ID is given, null included.
        /// </summary>
        public bool TestLicenseCustomLockID(byte[] databaseCustomLockID)
        {
            return false;
        }

        public bool TestLicenseCustomLockID()
        {
            return false;
        }

        public byte[] GenerateDatabaseCustomLockID(string mks)
        {
            // An empty array for any mks, because the argument is ignored.
            return new byte[] { };
        }

        public bool InstallLicense(string licenseFilePath)
        {
            return false;
        }

        /// <summary>
        /// The only operation here that reports success, though nothing was ever installed.
        /// </summary>
        public bool UninstallLicense()
        {
            return true;
        }

        public string GetDatabaseMKS()
        {
            return CurrentMKS;
        }

        /// <summary>
        /// This check and every Is...Licensed check below return false, so each feature reads as
        /// unlicensed.
        /// </summary>
        public bool CheckIfCLMFeatureActivated()
        {
            return false;
        }

        public bool CheckIfMultiSystemFeatureActivated()
        {
            return false;
        }

        /// <summary>
        /// The three backup methods report failure without touching any file.
        /// </summary>
        public bool DoLicenseFileBackup()
        {
            return false;
        }

        public bool DeleteLicenceFileBackup()
        {
            return false;
        }

        public bool RestoreLicenseFileBackup()
        {
            return false;
        }

        public bool IsCLMLicensed()
        {
            return false;
        }

        public bool IsMultiSystemLicensed()
        {
            return false;
        }

        public bool IsApproverCKeyLicensed()
        {
            return false;
        }

        public bool IsForeignSystemsManagementLicensed()
        {
            return false;
        }

        public bool IsImportPlusCLIQLicensed()
        {
            return false;
        }

        public bool IsRemoteLicensed()
        {
            return false;
        }

        /// <summary>
        /// No licence gives no expiration date: one second before 1970-01-01 stands for that.
        /// </summary>
        public DateTime FeatureExpirationDate(string featureName)
        {
            // Gives 1969-12-31 23:59:59 with DateTimeKind.Unspecified, the same for every
            // featureName.
            return new DateTime(1970, 1, 1).AddSeconds(-1);
        }

        public int GetMaxAvailableWPD()
        {
            // Zero on every call.
            return 0;
        }

        #endregion
    }
}
