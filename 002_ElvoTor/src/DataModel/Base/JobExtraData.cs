/*
 * Abstract base for extra job data that subclasses turn into bytes and back. Subclasses share one
 * BinaryFormatter, which is created on the first use of Serializer.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace ElvoTor.DataModel.Base
{
    [Serializable]
    public abstract class JobExtraData
    {
        static protected BinaryFormatter _Serializer = null;

        protected JobExtraData() { }

        /// <summary>
        /// The instance is static, so every subclass reuses the same formatter.
        /// </summary>
        protected static BinaryFormatter Serializer
        {
            get
            {
                if (_Serializer == null)
                {
                    _Serializer = new BinaryFormatter();
                }
                return _Serializer;
            }
        }

        abstract public byte[] Serialize();
        abstract public void Deserialize(byte[] data);
    }
}
