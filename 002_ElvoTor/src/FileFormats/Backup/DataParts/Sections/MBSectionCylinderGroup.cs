using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {
    /// <summary>
    /// Representa os dados de um agrupamento de acesso
    /// de cilindros de um CLIQ
    /// </summary>
    public class MBSectionCylinderGroup : MBDataPart {
        #region Private variables

        /// <summary>
        /// ID do sistema do agrupamento de acesso de cilindros
        /// </summary>
        private int idSystem;

        /// <summary>
        /// ID do agrupamento de acesso de cilindros
        /// </summary>
        private int id;

        /// <summary>
        /// ID externo do agrupamento de acesso de cilindros
        /// </summary>
        private string idExternal;

        /// <summary>
        /// Nome do agrupamento de acesso de cilindros
        /// </summary>
        private string name;

        /// <summary>
        /// Observações do agrupamento de acesso de cilindros
        /// </summary>
        private string notes;

        /// <summary>
        /// Quantidade de cilindros no agrupamento
        /// </summary>
        private int cylinderQty;

        /// <summary>
        /// Posição do agrupamento dentro da configuração de acessos
        /// </summary>
        private int position;

        /// <summary>
        /// Índice do agrupamento dentro da tabela de acessos
        /// </summary>
        private int accessesIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// IDExternal defaults to a placeholder text key rather than an empty string, so a group
        /// read without that element keeps this value.
        /// </summary>
        public MBSectionCylinderGroup() {
            IDSystem = 0;
            ID = 0;
            IDExternal = "form_cylinder_groups_id_placeholder";
            Name = "";
            Notes = "";
            CylinderQty = 0;
            Position = 0;
            AccessesIndex = 0;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// ID do sistema do agrupamento de acesso de cilindros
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
        /// ID do agrupamento de acesso de cilindros
        /// </summary>
        public int ID {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        /// <summary>
        /// ID externo do agrupamento de acesso de cilindros
        /// </summary>
        public string IDExternal {
            get {
                return idExternal;
            }
            set {
                idExternal = value;
            }
        }

        /// <summary>
        /// Nome do agrupamento de acesso de cilindros
        /// </summary>
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        /// <summary>
        /// Observações do agrupamento de acesso de cilindros
        /// </summary>
        public string Notes {
            get {
                return notes;
            }
            set {
                notes = value;
            }
        }

        /// <summary>
        /// Quantidade de cilindros no agrupamento
        /// </summary>
        public int CylinderQty {
            get {
                return cylinderQty;
            }
            set {
                cylinderQty = value;
            }
        }

        /// <summary>
        /// Posição do agrupamento dentro da configuração de acessos
        /// </summary>
        public int Position {
            get {
                return position;
            }
            set {
                position = value;
            }
        }

        /// <summary>
        /// Índice do agrupamento dentro da tabela de acessos
        /// </summary>
        public int AccessesIndex {
            get {
                return accessesIndex;
            }
            set {
                accessesIndex = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Lê os dados de um agrupamento de acesso de cilindros
        /// do banco de dados local e escreve ela na estrutura
        /// do arquivo de backup, com todas as informações
        /// necessárias para restaurar o registro a um estado
        /// anterior no futuro
        /// </summary>
        /// <param name="context">Contexto da serialização</param>
        /// <param name="cylinderGroup">Agrupamento de acesso de cilindros</param>
        public void GetData(MBContext context, ElvoTor.DataModel.CylinderGroup cylinderGroup) {
            // Position and AccessesIndex are copied as they stand, since they place the group
            // inside the system's access configuration and access table.
            IDSystem = cylinderGroup.IDSystem;
            ID = cylinderGroup.ID;
            IDExternal = cylinderGroup.IDExternal;
            Name = cylinderGroup.Name;
            Notes = cylinderGroup.Notes;
            CylinderQty = cylinderGroup.CylinderQty;
            Position = cylinderGroup.Position;
            AccessesIndex = cylinderGroup.AccessesIndex;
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
            ElvoTor.DataModel.CylinderGroup cylinderGroup = new ElvoTor.DataModel.CylinderGroup();
            // The group keeps its own ID and indexes but is attached to the target system passed
            // in, not the one stored in the file.
            cylinderGroup.IDSystem = idSystem;
            cylinderGroup.ID = ID;
            cylinderGroup.IDExternal = IDExternal;
            cylinderGroup.Name = Name;
            cylinderGroup.Notes = Notes;
            cylinderGroup.CylinderQty = CylinderQty;
            // Position and AccessesIndex must still agree with the access tables restored for the
            // same system, as they are written back without any remapping.
            cylinderGroup.Position = Position;
            cylinderGroup.AccessesIndex = AccessesIndex;
            CylinderGroupsTransceiver.CreateCylinderGroup(cylinderGroup);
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
            // Same mapping as SaveData, but written through the demonstration service.
            ElvoTor.DataModel.CylinderGroup cylinderGroup = new ElvoTor.DataModel.CylinderGroup();
            cylinderGroup.IDSystem = idSystem;
            cylinderGroup.ID = ID;
            cylinderGroup.IDExternal = IDExternal;
            cylinderGroup.Name = Name;
            cylinderGroup.Notes = Notes;
            cylinderGroup.CylinderQty = CylinderQty;
            cylinderGroup.Position = Position;
            cylinderGroup.AccessesIndex = AccessesIndex;
            CylinderGroupsService.CreateCylinderGroup(cylinderGroup);
        }

        #endregion
    }
}
