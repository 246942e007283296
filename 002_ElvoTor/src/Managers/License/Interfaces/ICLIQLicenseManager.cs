using System;
using System.Collections.Generic;
using ElvoTor.Managers.Base;

namespace ElvoTor.Managers.License.Interfaces
{
    /// <summary>
    /// Definition of the licence manager
    /// </summary>
    public interface ICLIQLicenseManager : IManagerBase
    {
        /// <summary>
        /// Gets or sets the MKS of the current system
        /// </summary>
        string CurrentMKS { get; set; }

        /// <summary>
        /// Gets the name of the CLM feature
        /// </summary>
        string CLMID { get; }

        /// <summary>
        /// Gets if a licence is loaded
        /// </summary>
        bool LicenseLoaded { get; }

        /// <summary>
        /// Checks if the licence file is found
        /// </summary>
        bool IsLicenseFileFound();

        /// <summary>
        /// Loads the licence
        /// </summary>
        bool LoadLicense();

        /// <summary>
        /// Gets the features of the licence
        /// </summary>
        List<string> GetLicenseAvailableFeatures();

        /// <summary>
        /// Checks the licence against the database custom lock ID
        /// </summary>
        bool TestLicenseCustomLockID(byte[] databaseCustomLockID);

        /// <summary>
        /// Checks the licence against the custom lock ID of the current database
        /// </summary>
        bool TestLicenseCustomLockID();

        /// <summary>
        /// Generates the database custom lock ID of a MKS
        /// </summary>
        byte[] GenerateDatabaseCustomLockID(string mks);

        /// <summary>
        /// Installs a licence file
        /// </summary>
        bool InstallLicense(string licenseFilePath);

        /// <summary>
        /// Uninstalls the licence
        /// </summary>
        bool UninstallLicense();

        /// <summary>
        /// Gets the MKS the database is licensed to
        /// </summary>
        string GetDatabaseMKS();

        /// <summary>
        /// Checks if the CLM feature is activated
        /// </summary>
        bool CheckIfCLMFeatureActivated();

        /// <summary>
        /// Checks if the multi system feature is activated
        /// </summary>
        bool CheckIfMultiSystemFeatureActivated();

        /// <summary>
        /// Makes a backup of the licence file
        /// </summary>
        bool DoLicenseFileBackup();

        /// <summary>
        /// Deletes the backup of the licence file
        /// </summary>
        bool DeleteLicenceFileBackup();

        /// <summary>
        /// Restores the backup of the licence file
        /// </summary>
        bool RestoreLicenseFileBackup();

        bool IsCLMLicensed();

        bool IsMultiSystemLicensed();

        bool IsApproverCKeyLicensed();

        bool IsForeignSystemsManagementLicensed();

        bool IsImportPlusCLIQLicensed();

        bool IsRemoteLicensed();

        /// <summary>
        /// Gets the expiration date of a feature
        /// </summary>
        DateTime FeatureExpirationDate(string featureName);

        /// <summary>
        /// Gets the maximum number of wall programming devices
        /// </summary>
        int GetMaxAvailableWPD();
    }
}
