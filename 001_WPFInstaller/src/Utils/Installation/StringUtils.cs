namespace WPFInstaller.Utils.Installation
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// String helpers of the installer
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// GUID derived from the text, the same for the same text, as "{XXXXXXXX-...}"
        /// </summary>
        /// <param name="text">Text</param>
        public static string GetGUID(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).ToString("B").ToUpperInvariant();
            }
        }
    }
}
