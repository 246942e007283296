using ElvoTor.AppFlow;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.HandOutInTextTemplates;
using ElvoTor.ViewModels.Views.KeyBrokenLost;
using ElvoTor.ViewModels.Views.Persons;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class ViewsTests
    {
        public ViewsTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
        }

        private static IParameterManager Parameters => ServiceLocator.Current.GetService<IParameterManager>();

        private static T Open<T>() where T : ViewModels.Bases.ViewModelBase, new()
        {
            return ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<T>("TestView");
        }

        [Fact]
        public void ReturnToSystemGivesTheStatusTypeOfTheKey()
        {
            Parameters.AddParameter(new SetupReturnToSystemOptionsParameter(new CKey()));
            ViewModelReturnToSystemOptions cKeyOptions = Open<ViewModelReturnToSystemOptions>();
            cKeyOptions.HandedOutChecked = true;
            cKeyOptions.ConfirmationCommand.Execute(null);

            Assert.Equal(CKeyStatus.HandedOut, Parameters.GetParameter<ReturnToSystemOptionsParameter>().KeyStatus);

            Parameters.AddParameter(new SetupReturnToSystemOptionsParameter(new ElectronicKey()));
            Open<ViewModelReturnToSystemOptions>().ConfirmationCommand.Execute(null);

            Assert.Equal(KeyStatus.InStock, Parameters.GetParameter<ReturnToSystemOptionsParameter>().KeyStatus);
        }

        [Fact]
        public void DuplicateRecordDialogAlwaysLeavesItsResult()
        {
            Parameters.AddParameter(new SetupDuplicateRecordParameter(new Person() { Number = "7" }));
            ViewModelDuplicateRecordOptions options = Open<ViewModelDuplicateRecordOptions>();
            options.Edit = true;

            Assert.False(options.ConfirmationCommand.CanExecute(null));

            options.CloseViewCommand.Execute(null);

            Assert.True(Parameters.GetParameter<SelectedOptionsDuplicateRecordParameter>().Canceled);
        }
    
        [Fact]
        public void LetterTemplateCardCreatesANewHandInTemplate()
        {
            Parameters.AddParameter(new ShowNewHandOutTextTemplateCardParameter(new HandOutInTextTemplate() { TemplateType = HandOutInTextTemplateType.HandIn }));
            ViewModelHandOutInTextTemplateCard card = Open<ViewModelHandOutInTextTemplateCard>();

            Assert.False(card.SaveCommand.CanExecute(null));

            card.Name = "Return";
            card.TemplateText = "Received back.";
            card.SaveCommand.Execute(null);

            Assert.Contains(ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandInTextTemplates(), t => t.Name == "Return" && t.TemplateText == "Received back.");
        }
    }
}
