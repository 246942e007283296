/*
 * Caches one system's schedule templates in the DataServiceBase entity list and pairs each write
 * with a transceiver call. LoadData fills the list from the transceiver on the first call after
 * construction or Reset, and each of the other public methods calls it first. Create and delete
 * call the transceiver before changing the list, so a store call that throws leaves the cache
 * unchanged. Update changes only the store.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.UI;

namespace ElvoTor.Services
{
    public class ScheduleTemplatesService : DataServiceBase<ScheduleTemplate, int>, IScheduleTemplatesService
    {
        #region Fields
        private IScheduleTemplatesTransceiver _scheduleTemplatesTransceiver;
        #endregion

        #region Constructors
        public ScheduleTemplatesService()
            : base(ListEntityType.ScheduleTemplates)
        {
        }
        #endregion

        #region Properties
        private IScheduleTemplatesTransceiver Transceiver
        {
            get
            {
                if (_scheduleTemplatesTransceiver == null)
                {
                    _scheduleTemplatesTransceiver = ServiceLocator.Current.GetService<IScheduleTemplatesTransceiver>();
                }
                return _scheduleTemplatesTransceiver;
            }
        }
        #endregion

        #region Methods
        public ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem)
        {
            LoadData(idSystem);

            return Entities;
        }

        public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            LogManager.LogTechnical("ScheduleTemplatesService.UpdateScheduleTemplate");

            LoadData(scheduleTemplate.IDSystem);

            Transceiver.UpdateScheduleTemplate(scheduleTemplate);
        }

        public void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            LogManager.LogTechnical("ScheduleTemplatesService.CreateScheduleTemplate");

            LoadData(scheduleTemplate.IDSystem);

            Transceiver.CreateScheduleTemplate(scheduleTemplate);
            AddEntity(scheduleTemplate);
        }

        public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            LogManager.LogTechnical("ScheduleTemplatesService.DeleteScheduleTemplate");

            LoadData(scheduleTemplate.IDSystem);

            Transceiver.DeleteScheduleTemplate(scheduleTemplate);
            RemoveEntity(scheduleTemplate);
        }

        public ScheduleTemplate GetScheduleTemplateByID(int idSystem, int id)
        {
            LoadData(idSystem);

            return GetByID(id);
        }

        public void Reset(int idSystem, bool forceReload)
        {
            // Must come before the LoadData below, which would otherwise return at once and keep
            // the old templates.
            DataLoaded = false;

            if (forceReload)
            {
                LoadData(idSystem);
            }
            else
            {
                // Leaves the list empty until the next call runs LoadData for that call's
                // idSystem.
                ClearEntities();
            }
        }
        #endregion

        #region Private methods
        private void LoadData(int idSystem)
        {
            // The flag holds no system id, so a call with a different idSystem still gets the
            // templates already cached.
            if (DataLoaded)
            {
                return;
            }
            try
            {
                LoadingData = true;

                // Size is read from the fetched collection's Count, so a null result would throw
                // here before the flag is set.
                ObservableCollection<ScheduleTemplate> scheduleTemplates = Transceiver.GetScheduleTemplatesBySystem(idSystem);

                int size = scheduleTemplates.Count;

                LogManager.LogTechnical("ScheduleTemplatesService.LoadData - Found 'ScheduleTemplates' in DB, Count = " + size);

                // Old templates are dropped first, so only this fetch's results remain.
                ClearEntities();

                for (int i = 0; i < size; ++i)
                {
                    AddEntity(scheduleTemplates[i]);
                }

                // Set only on success; if the fetch throws, the finally block still clears
                // LoadingData and the next call tries the load again.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
        #endregion
    }
}
