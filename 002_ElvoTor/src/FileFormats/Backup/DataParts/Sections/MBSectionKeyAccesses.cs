using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {
    /// <summary>
    /// Serialização da tabela de acessos de um
    /// sistema de chaveamento do CLIQ Manager
    /// </summary>
    public class MBSectionKeyAccesses : MBDataPart {
        #region Private variables

        /// <summary>
        /// ID do sistema que contém o acesso da configuração dinâmica
        /// </summary>
        private int idSystem;

        /// <summary>
        /// Tipo da chave que contém o acesso da configuração dinâmica
        /// </summary>
        private byte key_type;

        /// <summary>
        /// ID da chave que contém o acesso da configuração dinâmica
        /// </summary>
        private int id_key;

        /// <summary>
        /// Índice inicial da tabela de acessos
        /// </summary>
        private int firstIndex;

        /// <summary>
        /// Dados da tabela de acessos em formato hexadecimal
        /// </summary>
        private string accessesData;

        #endregion

        #region Constructors

        /// <summary>
        /// AccessesData starts as an empty string, which decodes to an empty access table rather
        /// than null.
        /// </summary>
        public MBSectionKeyAccesses() {
            IDSystem = 0;
            KeyType = 0;
            IDKey = 0;
            FirstIndex = 0;
            AccessesData = "";
        }

        #endregion

        #region Public properties

        /// <summary>
        /// ID do sistema que contém o acesso da configuração dinâmica
        /// </summary>
        public int IDSystem {
            get {
                return idSystem;
            }
            set {
                idSystem = value;
            }
        }

        /// <summary>
        /// Tipo da chave que contém o acesso da configuração dinâmica
        /// </summary>
        public byte KeyType {
            get {
                return key_type;
            }
            set {
                key_type = value;
            }
        }

        /// <summary>
        /// ID da chave que contém o acesso da configuração dinâmica
        /// </summary>
        public int IDKey {
            get {
                return id_key;
            }
            set {
                id_key = value;
            }
        }

        /// <summary>
        /// Índice inicial da tabela de acessos
        /// </summary>
        public int FirstIndex {
            get {
                return firstIndex;
            }
            set {
                firstIndex = value;
            }
        }

        /// <summary>
        /// Dados da tabela de acessos em formato hexadecimal
        /// </summary>
        public string AccessesData {
            get {
                return accessesData;
            }
            set {
                accessesData = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Lê os acessos de um objeto no banco de dados
        /// local e escreve ela na estrutura do arquivo
        /// de backup, com todas as informações
        /// necessárias para restaurar o registro a um
        /// estado anterior no futuro
        /// </summary>
        /// <param name="context">Contexto da serialização</param>
        /// <param name="accesses">Tabela de acessos do banco de dados local</param>
        public void GetData(MBContext context, ElvoTor.DataModel.Accesses accesses) {
            IDSystem = accesses.IDSystem;
            // The key type enum is stored as a byte, so its values must fit 0 to 255 to
            // round-trip.
            KeyType = (byte)accesses.ID.KeyType;
            IDKey = accesses.ID.IDKey;
            FirstIndex = accesses.FirstIndex;
            // Each access entry becomes one byte, and the byte array is then written as
            // hexadecimal text; for example a table of three entries gives six hex characters.
            byte[] array = ConvertAccessesDataToByteArray(accesses);
            AccessesData = HexadecimalUtils.ByteArrayToHexadecimal(array);
        }

        /// <summary>
        /// Obtém os dados desta seção do arquivo
        /// de backup e os restaura na base de dados
        /// local, de acordo com as informações da
        /// estrutura atual do arquivo e o sistema
        /// desejado
        /// </summary>
        /// <param name="context">Contexto da serialização</param>
        /// <param name="idSystem">ID do novo sistema a ser utilizado</param>
        public void SaveData(MBContext context, int idSystem) {
            ElvoTor.DataModel.Accesses accesses = new ElvoTor.DataModel.Accesses();
            // The target system replaces the stored IDSystem, while key type, key ID and first
            // index are restored as they were.
            accesses.IDSystem = idSystem;
            accesses.ID.KeyType = (ElvoTor.Types.Accesses.AccessesKeyType)KeyType;
            accesses.ID.IDKey = IDKey;
            accesses.FirstIndex = FirstIndex;
            // Reverses GetData: the hex text becomes bytes and each byte becomes one AccessType,
            // so the restored table has as many entries as the saved one.
            accesses.AccessesData = ConvertByteArrayToAccessesData(HexadecimalUtils.HexadecimalToByteArray(AccessesData));
            AccessesTransceiver.CreateAccesses(accesses);
        }

        /// <summary>
        /// Obtém os dados desta seção do arquivo
        /// de backup e os restaura na base de dados
        /// local, de acordo com as informações da
        /// estrutura atual do arquivo e o sistema
        /// desejado
        /// </summary>
        /// <param name="context">Contexto da serialização</param>
        /// <param name="idSystem">ID do novo sistema a ser utilizado</param>
        public void SaveDemoData(MBContext context, int idSystem) {
            ElvoTor.DataModel.Accesses accesses = new ElvoTor.DataModel.Accesses();
            accesses.IDSystem = idSystem;
            accesses.ID.KeyType = (ElvoTor.Types.Accesses.AccessesKeyType)KeyType;
            accesses.ID.IDKey = IDKey;
            accesses.FirstIndex = FirstIndex;
            accesses.AccessesData = ConvertByteArrayToAccessesData(HexadecimalUtils.HexadecimalToByteArray(AccessesData));
            // Demo tables go through the demonstration service in place of being created through
            // the transceiver.
            AccessesService.SetDemoAccesses(accesses);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Converte um AccessesData array em um byte array
        /// </summary>
        private byte[] ConvertAccessesDataToByteArray(ElvoTor.DataModel.Accesses accesses) {
            // One byte per entry, so any AccessType value above 255 loses its upper bits in the
            // backup.
            int count = accesses.AccessesData.Length;
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++) {
                bytes[i] = (byte)accesses.AccessesData[i];
            }
            return bytes;
        }

        /// <summary>
        /// Converte um byte array em um AccessesData array
        /// </summary>
        private ElvoTor.Types.Accesses.AccessType[] ConvertByteArrayToAccessesData(byte[] data) {
            // An empty array gives an empty table; byte values are cast to AccessType without
            // checking that they are defined.
            int count = data.Length;
            ElvoTor.Types.Accesses.AccessType[] accesses_data = new ElvoTor.Types.Accesses.AccessType[count];
            for (int i = 0; i < count; i++) {
                accesses_data[i] = (ElvoTor.Types.Accesses.AccessType)data[i];
            }
            return accesses_data;
        }

        #endregion
    }
}
