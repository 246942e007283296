/*
 * Gives the template list base the schedule templates of the current system and sends its new,
 * edit and delete requests to the schedule template actions. The actions object is resolved once
 * and kept. The items come from the templates service each time the base calls GetItems.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.ScheduleTemplates
{
    /// <summary>
    /// Lists the schedule templates of the current system; the chosen one is edited or deleted, or
    /// a new one created, through the schedule template actions.
    /// </summary>
    public class ViewModelSelectScheduleTemplateList : ViewModelTemplateList<ScheduleTemplate>
    {
        #region Fields
        private IScheduleTemplatesActions _actions;
        #endregion

        #region Properties
        private IScheduleTemplatesActions Actions
        {
            // The null-coalescing assignment stores the first lookup, so the locator is asked only
            // once.
            get { return _actions ?? (_actions = ServiceLocator.Current.GetService<IScheduleTemplatesActions>()); }
        }
        #endregion

        #region Protected Methods
        protected override ObservableCollection<ScheduleTemplate> GetItems()
        {
            // Only templates whose system is the one currently open in ProgramContext are
            // returned.
            return ServiceLocator.Current.GetService<IScheduleTemplatesService>().GetScheduleTemplatesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }

        protected override void OnNew()
        {
            Actions.ShowNewScheduleTemplateCard();
        }

        protected override void OnEdit(ScheduleTemplate item)
        {
            Actions.ShowScheduleTemplateCard(item);
        }

        protected override void OnDelete(ScheduleTemplate item)
        {
            Actions.DeleteScheduleTemplate(item);
        }
        #endregion
    }
}
