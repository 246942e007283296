namespace ElvoTor.Utils.Security
{
    using System;

    /// <summary>
    /// Keeps a secret byte sequence (keys, IVs, secrets) as its own copy, handed out as a copy and
    /// cleared on Dispose.
    /// </summary>
    public class ProtectedBytes : IDisposable
    {
        #region Private Fields
        private byte[] data;
        #endregion

        #region Ctor
        public ProtectedBytes(byte[] data)
        {
            this.data = data == null ? null : (byte[])data.Clone();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns a copy of the bytes, or null when none were given.
        /// </summary>
        public byte[] GetData()
        {
            return data == null ? null : (byte[])data.Clone();
        }

        /// <summary>
        /// Clears the bytes held.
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
