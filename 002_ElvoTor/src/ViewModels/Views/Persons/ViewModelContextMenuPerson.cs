/*
 * Builds the commands of the person context menu. Each command goes to the visitor actions or the
 * employee actions, chosen by whether the element is a Visitor, or to the shared person actions.
 * The person's kind is fixed once at setup in isVisitor, while Element is read each time a command
 * runs. The card command adds a ShowCardParameter for the person before ShowCard is called.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Context menu of the employee or visitor of the ShowContextMenuParameter: his card, event
    /// logs and key report, marking a key he holds as lost, his activation, deactivation or
    /// deletion, through the actions of his kind.
    /// </summary>
    public class ViewModelContextMenuPerson : ViewModelContextMenu<Person>
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            base.DeferredConstructor();
            IPersonActions actions = ServiceLocator.Current.GetService<IPersonActions>();
            // A null Element gives false here, so the employee actions are chosen.
            bool isVisitor = Element != null && Element.Type == PersonType.Visitor;
            IEmployeeActions employeeActions = ServiceLocator.Current.GetService<IEmployeeActions>();
            IVisitorActions visitorActions = ServiceLocator.Current.GetService<IVisitorActions>();

            // The ternary picks the method group before calling it, and the Action cast gives both
            // branches one delegate type.
            ShowCardCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(Element));
                (isVisitor ? (Action)visitorActions.ShowCard : employeeActions.ShowCard)();
            });
            ShowEventLogsCommand = Command(() => actions.ShowEventLogsCard(Element));
            // The report and lost-key actions take IDSystem and ID separately, and MarkKeyAsLost
            // also passes IDUser.
            ShowReportCommand = Command(() => actions.ShowKeyCylinderAccessReport(Element.IDSystem, Element.ID, Element));
            MarkKeyAsLostCommand = Command(() => actions.MarkKeyAsLost(Element.IDSystem, Element.ID, Element.IDUser));
            // Activate, deactivate and delete follow one pattern: pick the visitor or employee
            // method as an Action<Person>, then call it with Element.
            ActivateCommand = Command(() => (isVisitor ? (Action<Person>)visitorActions.ActivateVisitor : employeeActions.ActivateEmployee)(Element));
            DeactivateCommand = Command(() => (isVisitor ? (Action<Person>)visitorActions.DeactivateVisitor : employeeActions.DeactivateEmployee)(Element));
            DeleteCommand = Command(() => (isVisitor ? (Action<Person>)visitorActions.DeleteVisitor : employeeActions.DeleteEmployee)(Element));
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand ShowEventLogsCommand { get; private set; }

        public ICommand ShowReportCommand { get; private set; }

        public ICommand MarkKeyAsLostCommand { get; private set; }

        public ICommand ActivateCommand { get; private set; }

        public ICommand DeactivateCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }
        #endregion
    }
}
