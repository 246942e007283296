using System.Linq;
using ElvoTor.AppFlow;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Remote;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class ListsTests
    {
        private const int IDSystem = 1;

        public ListsTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            Get<IColumnsService>().Initialize();
            appController.RegisterActions();

            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = IDSystem, SystemNumber = "100200" };
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1, IDSystem = IDSystem, Role = UserRole.Supervisor };
        }

        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        [Fact]
        public void RemoteTabListsTheControllerThenTheRemotePDsInTheirColumns()
        {
            Get<IControllersService>().DataLoaded = true;
            Get<IControllersService>().CreateController(new Controller { ID = 2, IDSystem = IDSystem, Name = "Gate" });
            Get<IRemotePDsService>().CreateRemotePD(new RemotePD { ID = 3, IDSystem = IDSystem, Name = "Wall" });

            var remoteList = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentRemoteList>("RemoteTab");

            Assert.Equal(new[] { "Gate", "Wall" }, remoteList.DataItems.Select(item => item.Name));
            Assert.IsType<RemoteListItemControllerAdapter>(remoteList.DataItems[0]);
            Assert.Contains(remoteList.ListColumns.Fields, field => field.Field == Columns.RemoteList_LastHeartbeat);
            Assert.Empty(Get<IColumnsService>().GetAvailableColumnsByUser(ColumnsSection.RemoteList, IDSystem, 1).Fields);
        }

        [Fact]
        public void CylinderListReportReadsTheCylinderListOfTheCurrentSystem()
        {
            // The report view needs WPF; its rows are read before it.
            Record.Exception(() => Get<IReportManager>().GenerateCylinderListReport(true));

            Assert.True(Get<ICylinderListService>().DataLoaded);
        }

        [Fact]
        public void RemoteTabOfASystemWhoseControllerIsNotSetUpListsItBlank()
        {
            var remoteList = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentRemoteList>("RemoteTab");

            Assert.IsType<RemoteListItemControllerAdapter>(Assert.Single(remoteList.DataItems));
        }
    }
}
