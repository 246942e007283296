using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {
    /// <summary>
    /// Representa os dados da agenda-modelo
    /// de um arquivo de backup do CLIQ Manager
    /// </summary>
    public class MBSectionScheduleTemplate : MBDataPart {
        #region Private variables

        /// <summary>
        /// ID do sistema de chaveamento da agenda-modelo
        /// </summary>
        private int idSystem;

        /// <summary>
        /// ID da agenda-modelo
        /// </summary>
        private int id;

        /// <summary>
        /// Nome da agenda-modelo
        /// </summary>
        private string name;

        /// <summary>
        /// Observações da agenda-modelo
        /// </summary>
        private string notes;

        /// <summary>
        /// Modo de operação das agendas
        /// </summary>
        private byte scheduleMode;

        /// <summary>
        /// Agenda-modelo no modo Padrão
        /// </summary>
        private MBSectionStandardKeySchedule standardSchedule;

        /// <summary>
        /// Agenda-modelo no modo Avançado
        /// </summary>
        private MBSectionAdvancedKeySchedule advancedSchedule;

        #endregion

        #region Constructors

        /// <summary>
        /// Every field gets a non-null default, so a section built by the XML deserializer or a
        /// fresh GetData call never leaves a string or child schedule null; both child schedules
        /// are always created even though only one is used per mode.
        /// </summary>
        public MBSectionScheduleTemplate() {
            IDSystem = 0;
            ID = 0;
            Name = "";
            Notes = "";
            ScheduleMode = 0;
            StandardSchedule = new MBSectionStandardKeySchedule();
            AdvancedSchedule = new MBSectionAdvancedKeySchedule();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// ID do sistema de chaveamento da agenda-modelo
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
        /// ID da agenda-modelo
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
        /// Nome da agenda-modelo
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
        /// Observações da agenda-modelo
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
        /// Modo de operação das agendas
        /// </summary>
        public byte ScheduleMode {
            get {
                return scheduleMode;
            }
            set {
                scheduleMode = value;
            }
        }

        /// <summary>
        /// Agenda-modelo no modo Padrão
        /// </summary>
        public MBSectionStandardKeySchedule StandardSchedule {
            get {
                return standardSchedule;
            }
            set {
                standardSchedule = value;
            }
        }

        /// <summary>
        /// Agenda-modelo no modo Avançado
        /// </summary>
        public MBSectionAdvancedKeySchedule AdvancedSchedule {
            get {
                return advancedSchedule;
            }
            set {
                advancedSchedule = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Lê a agenda-modelo do banco de dados local
        /// e escreve ela na estrutura do arquivo de
        /// backup, com todas as informações necessárias
        /// para restaurar o registro a um estado anterior
        /// no futuro
        /// </summary>
        /// <param name="context">Contexto da serialização</param>
        /// <param name="scheduleTemplate">Agenda-modelo do banco de dados local</param>
        public void GetData(MBContext context, ElvoTor.DataModel.ScheduleTemplate scheduleTemplate) {
            // Only the keyed fields are copied here; the schedule body is copied below according
            // to the mode, so ScheduleData must match ScheduleMode or the cast below will throw.
            IDSystem = scheduleTemplate.IDSystem;
            ID = scheduleTemplate.ID;
            Name = scheduleTemplate.Name;
            Notes = scheduleTemplate.Notes;
            // The enum is stored as a byte, so any KeyScheduleMode value above 255 would be
            // truncated in the backup.
            ScheduleMode = (byte)scheduleTemplate.ScheduleMode;
            // ScheduleData is cast to the standard type only in Standard mode; for any other mode
            // the StandardSchedule child stays at its empty default.
            if (ScheduleMode == (byte)KeyScheduleMode.Standard) {
                StandardSchedule.GetData(context, (KeyStandardSchedule)scheduleTemplate.ScheduleData);
            }
            // In Advanced mode only the advanced child is filled; a mode that is neither Standard
            // nor Advanced leaves both children empty and writes no schedule body.
            if (ScheduleMode == (byte)KeyScheduleMode.Advanced) {
                AdvancedSchedule.GetData(context, (KeyAdvancedSchedule)scheduleTemplate.ScheduleData);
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
            // Restores into the target system given by idSystem, not the IDSystem kept in the
            // file, so a backup can be loaded under a different system while keeping the template
            // ID.
            ElvoTor.DataModel.ScheduleTemplate scheduleTemplate = new ElvoTor.DataModel.ScheduleTemplate();
            scheduleTemplate.IDSystem = idSystem;
            scheduleTemplate.ID = ID;
            scheduleTemplate.Name = Name;
            scheduleTemplate.Notes = Notes;
            // The byte read from the file is cast back without range checking, so an unknown value
            // yields a mode that matches neither branch below and the template is created without
            // schedule data.
            scheduleTemplate.ScheduleMode = (KeyScheduleMode)ScheduleMode;
            if (scheduleTemplate.ScheduleMode == KeyScheduleMode.Standard) {
                StandardSchedule.SaveData(context, scheduleTemplate);
            }
            if (scheduleTemplate.ScheduleMode == KeyScheduleMode.Advanced) {
                AdvancedSchedule.SaveData(context, scheduleTemplate);
            }
            // The schedule data is filled before the template is created, so the record is written
            // once with its body already attached.
            ScheduleTemplatesTransceiver.CreateScheduleTemplate(scheduleTemplate);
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
            // Same mapping as SaveData, but the result is written through the demonstration
            // service instead of the transceiver, so demo data stays apart from the real database
            // path.
            ElvoTor.DataModel.ScheduleTemplate scheduleTemplate = new ElvoTor.DataModel.ScheduleTemplate();
            scheduleTemplate.IDSystem = idSystem;
            scheduleTemplate.ID = ID;
            scheduleTemplate.Name = Name;
            scheduleTemplate.Notes = Notes;
            scheduleTemplate.ScheduleMode = (KeyScheduleMode)ScheduleMode;
            if (scheduleTemplate.ScheduleMode == KeyScheduleMode.Standard) {
                StandardSchedule.SaveData(context, scheduleTemplate);
            }
            if (scheduleTemplate.ScheduleMode == KeyScheduleMode.Advanced) {
               AdvancedSchedule.SaveData(context, scheduleTemplate);
            }
            ScheduleTemplatesService.CreateScheduleTemplate(scheduleTemplate);
        }

        #endregion
    }
}
