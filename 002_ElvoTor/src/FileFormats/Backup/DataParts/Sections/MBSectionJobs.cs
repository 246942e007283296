using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Jobs;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {
    /// <summary>
    /// Trata as serializações das tarefas de um
    /// sistema de chaveamento em uma base de
    /// dados do CLIQ Manager
    /// </summary>
    [XmlRoot("Jobs")]
    public class MBSectionJobs : MBDataPart {
        #region Private fields

        /// <summary>
        /// Lista de tarefas a serem serializadas
        /// </summary>
        private List<MBSectionJob> jobs;

        #endregion

        #region Constructors

        /// <summary>
        /// The list starts empty so that XML deserialization and GetData can append to it without a
        /// null check.
        /// </summary>
        public MBSectionJobs() {
            Jobs = new List<MBSectionJob>();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Lista de tarefas a serem serializadas
        /// </summary>
        [XmlElement("Job")]
        public List<MBSectionJob> Jobs {
            get {
                return jobs;
            }
            set {
                jobs = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Obtém os dados das tarefas que estão
        /// na base de dados e escreve sua
        /// estrutura na seção do arquivo de backup
        /// </summary>
        /// <param name="context">Contexto da serialização</param>
        /// <param name="idSystem">ID do sistema de chaveamento a ser serializado</param>
        public void GetData(MBContext context, int idSystem) {
            // Obtém as tarefas dentro do sistema
            ObservableCollection<ElvoTor.DataModel.Job> sysJobs = JobsTransceiver.GetCylinderJobsBySystem(idSystem);
            // The count is read once; the loop relies on the collection not changing while the
            // jobs are copied.
            int count = sysJobs.Count;
            for (int i = 0; i < count; i++) {
                // Obtém dados de cada tarefa
                ElvoTor.DataModel.Job job = sysJobs[i];
                MBSectionJob jobData = new MBSectionJob();
                jobData.GetData(context, job);
                // Jobs are appended in the order the transceiver returns them, and restoring
                // follows the same order.
                Jobs.Add(jobData);
            }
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
            // An empty list restores nothing and raises no error.
            int count = Jobs.Count;
            for (int i = 0; i < count; i++) {
                Jobs[i].SaveData(context, idSystem);
            }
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
            int count = Jobs.Count;
            // The services are flagged as loaded before any job is added, so demo jobs are written
            // into them in place of a later load replacing them.
            CylinderJobsService.DataLoaded = true;
            DynamicKeyJobsService.DataLoaded = true;
            for (int i = 0; i < count; i++) {
                Jobs[i].SaveDemoData(context, idSystem);
            }
        }

        #endregion
    }
}
