namespace ElvoTor.Utils.Instances
{
    /// <summary>
    /// Names of the processes of the product.
    /// </summary>
    public static class CSIQ
    {
        /// <summary>
        /// Process name of the installer, 001_WPFInstaller.
        /// </summary>
        public const string CUSTID_INSTALLER_PROCESS_NAME = "WPFInstaller";
    }
}
