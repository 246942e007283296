namespace ElvoTor.Utils.Security
{
    using System;

    /// <summary>
    /// Keeps a secret text (passwords, PINs, PUKs) as its own copy, cleared on Dispose.
    /// </summary>
    public class ProtectedString : IDisposable
    {
        #region Private Fields
        private char[] data;
        #endregion

        #region Ctor
        public ProtectedString(string data)
        {
            this.data = data == null ? null : data.ToCharArray();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the text, or null when none was given.
        /// </summary>
        public string GetData()
        {
            return data == null ? null : new string(data);
        }

        /// <summary>
        /// Clears the text held.
        /// </summary>
        public void Dispose()
        {
            if (data != null)
            {
                Array.Clear(data, 0, data.Length);
                data = null;
            }
        }
        #endregion
    }
}
