using ElvoTor.Managers.BackwardsStorage.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace ElvoTor.Managers.BackwardsStorage.DataModel
{
    /// <summary>
    /// The compatibility document of a system: the current and the last imported document, each a
    /// GZip-compressed XML whose root holds one element per item, with the item's fields as
    /// attributes
    /// </summary>
    public class BackwardsStorageDocument
    {
        #region Private fields
        private readonly byte[] _data;
        private readonly byte[] _lastData;
        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idSystem">The system id</param>
        /// <param name="documentType">The document type</param>
        /// <param name="data">The compressed document</param>
        /// <param name="lastDocumentType">The last document type</param>
        /// <param name="lastData">The last compressed document</param>
        public BackwardsStorageDocument(int idSystem, BackwardsStorageDocumentType documentType, byte[] data, BackwardsStorageDocumentType lastDocumentType, byte[] lastData)
        {
            IDSystem = idSystem;
            DocumentType = documentType;
            _data = data ?? new byte[0];
            LastDocumentType = lastDocumentType;
            _lastData = lastData ?? new byte[0];
        }

        #endregion

        #region Properties
        /// <summary>
        /// The system id
        /// </summary>
        public int IDSystem { get; private set; }

        /// <summary>
        /// The document type
        /// </summary>
        public BackwardsStorageDocumentType DocumentType { get; private set; }

        /// <summary>
        /// The last document type
        /// </summary>
        public BackwardsStorageDocumentType LastDocumentType { get; private set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Get the compressed document, as it is stored
        /// </summary>
        public byte[] GetRawCompressedBackwardsStorageDocument()
        {
            return _data;
        }

        /// <summary>
        /// Check if there is no last document
        /// </summary>
        public bool IsLastDocumentEmpty()
        {
            return _lastData.Length == 0;
        }

        /// <summary>
        /// Get a field of every item of the document, in item order
        /// </summary>
        /// <typeparam name="T">The field type</typeparam>
        /// <param name="fieldName">The field name</param>
        public List<T> GetItemsField<T>(string fieldName)
        {
            return GetItemsField<T>(_data, fieldName);
        }

        /// <summary>
        /// Get a field of every item of the last document, in item order
        /// </summary>
        /// <typeparam name="T">The field type</typeparam>
        /// <param name="fieldName">The field name</param>
        public List<T> LastGetItemsField<T>(string fieldName)
        {
            return GetItemsField<T>(_lastData, fieldName);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Get a field of every item of a compressed document; an item without the field gives an
        /// empty text, or the type's default value
        /// </summary>
        private static List<T> GetItemsField<T>(byte[] data, string fieldName)
        {
            if (data.Length == 0)
            {
                return new List<T>();
            }

            XDocument document;
            using (GZipStream stream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                document = XDocument.Load(stream);
            }

            return document.Root.Elements().Select(item =>
            {
                string value = (string)item.Attribute(fieldName) ?? "";
                if (typeof(T) != typeof(string) && value == "")
                {
                    return default(T);
                }
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }).ToList();
        }
        #endregion
    }
}
