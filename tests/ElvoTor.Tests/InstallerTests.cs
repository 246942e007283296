/*
 * Tests for the installer's manager and main view model, which write uninstall entries to the
 * registry and read the msiexec calls from a log file. The constructor registers the managers and
 * clears the log; tests reach the installer through ServiceLocator.Current. AddEntry records each
 * key it writes so Dispose can delete them, which leaves the registry and log clean for the next
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Microsoft.Win32;
using WPFInstaller.AppFlow;
using WPFInstaller.Managers.Installation.Interfaces;
using WPFInstaller.Messages.Installation;
using WPFInstaller.Types;
using WPFInstaller.ViewModels.Views.General;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so classes in this collection do not
    /// use ServiceLocator.Current or these registry keys at the same moment.
    /// </summary>
    [Collection("ServiceLocator")]
    public class InstallerTests : IDisposable
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Product name that Install and ViewModelMain look up, as the update and main-view tests
        /// show; an entry for it makes them see an installed version.
        /// </summary>
        private const string Product = "CERTIFICADO";

        private const string TestProduct = "InstallerTestsProduct";

        /// <summary>
        /// Each line read back from this file is one msiexec call, and the constructor and Dispose
        /// delete it so every test starts with zero calls.
        /// </summary>
        private readonly string msiexecLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "msiexec.log");

        /// <summary>
        /// Each item is a (hive, subkey path) pair that AddEntry wrote and RemoveEntries must
        /// delete.
        /// </summary>
        private readonly List<Tuple<RegistryKey, string>> entries = new List<Tuple<RegistryKey, string>>();

        public InstallerTests()
        {
            // Mono fails the first compilation of a method that names a view of WPF, which it does
            // not have; once it has tried to load the view's type, such methods compile.
            Type.GetType("WPFInstaller.Views.General.ViewEULA, WPFInstaller", false);
            // xUnit builds a new instance for each test, so the managers are registered again
            // before every test.
            new AppController().RegisterManagers();
            // File.Delete does not throw when the file is missing, so a first run with no log
            // still works.
            File.Delete(msiexecLog);
        }

        public void Dispose()
        {
            RemoveEntries();
            File.Delete(msiexecLog);
        }

        private IInstallerManager InstallerManager => ServiceLocator.Current.GetService<IInstallerManager>();

        /// <summary>
        /// Writes an uninstall entry the way the installer reads it: a subkey "<folder><product> - "
        /// holding the value DisplayVersion = <version>.
        /// </summary>
        private void AddEntry(RegistryKey hive, string folder, string product, string version)
        {
            // With folder "elvotorfolder", TestProduct and version "1.0", the key is
            // Uninstall\elvotorfolderInstallerTestsProduct - 1.0.
            string name = UninstallKey + @"\" + folder + product + " - " + version;

            using (RegistryKey key = hive.CreateSubKey(name))
            {
                key.SetValue("DisplayVersion", version);
            }

            entries.Add(Tuple.Create(hive, name));
        }

        private void RemoveEntries()
        {
            foreach (var entry in entries)
            {
                // Passing false means a key that is already gone raises no exception.
                entry.Item1.DeleteSubKeyTree(entry.Item2, false);
            }

            // Clearing the list means a later Dispose does not try to delete the same keys again.
            entries.Clear();
        }

        private string[] MsiexecCalls()
        {
            // With no log file, msiexec was never called.
            return File.Exists(msiexecLog) ? File.ReadAllLines(msiexecLog) : new string[0];
        }

        [Fact]
        public void InstalledVersionIsTheHigherOfTheMachineAndUserEntries()
        {
            Assert.Equal("", InstallerManager.InstalledProductVersion(TestProduct));

            AddEntry(Registry.LocalMachine, "", TestProduct, "1.10");
            // A single machine entry gives its version back.
            Assert.Equal("1.10", InstallerManager.InstalledProductVersion(TestProduct));

            AddEntry(Registry.CurrentUser, "", TestProduct, "1.2");
            // "1.10" still wins over "1.2", so versions are compared by number; compared as text,
            // "1.2" would come first.
            Assert.Equal("1.10", InstallerManager.InstalledProductVersion(TestProduct));

            AddEntry(Registry.CurrentUser, "", TestProduct, "1.20");
            // "1.20" beats "1.10", so a user entry can be the one reported.
            Assert.Equal("1.20", InstallerManager.InstalledProductVersion(TestProduct));
        }

        [Fact]
        public void CurrentPathIsReadFromTheUninstallKey()
        {
            AddEntry(Registry.LocalMachine, "elvotorfolder", TestProduct, "1.0");

            // The folder prefix written before the product name is what comes back as the path; a
            // product with no entry gives "".
            Assert.Equal("elvotorfolder", InstallerManager.FindCurrentPath(TestProduct, UninstallKey, Registry.LocalMachine));
            Assert.Equal("", InstallerManager.FindCurrentPath(TestProduct + "2", UninstallKey, Registry.LocalMachine));
        }

        [Fact]
        public void InstallWithNeitherClientNorInstanceReturnsError()
        {
            // With the second and third flags false, which the test name calls neither client nor
            // instance, Install fails and runs no msiexec.
            Assert.Equal(InstallResultType.Error, InstallerManager.Install(AppDomain.CurrentDomain.BaseDirectory, false, false, false, true, false));
            Assert.Empty(MsiexecCalls());
        }

        [Fact]
        public void UpdateRemovesThePreviousVersionBeforeInstalling()
        {
            var steps = new List<InstallStepType>();
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<InstallActionStartedMessage>(message => steps.Add(message.Action));
            // An installed "0.9" entry for the product sends Install down the update path.
            AddEntry(Registry.LocalMachine, "elvotorfolder", Product, "0.9");

            var result = InstallerManager.Install(AppDomain.CurrentDomain.BaseDirectory, true, false, false, true, false);

            Assert.Equal(InstallResultType.OK, result);
            // Assert.Single fails unless exactly one step was announced, and it returns that step.
            Assert.Equal(InstallStepType.Update, Assert.Single(steps));
            string[] calls = MsiexecCalls();
            Assert.Equal(2, calls.Length);
            // The first call removes the old version by a braced product code, and the second
            // installs to the folder read from the entry.
            Assert.StartsWith("/uninstall /Q {", calls[0]);
            Assert.EndsWith("} /qn", calls[0]);
            Assert.StartsWith("install /QN ", calls[1]);
            Assert.Contains("certificado.exe elvotorfolder", calls[1]);
        }

        [Fact]
        public void UninstallWithNothingInstalledRunsNothing()
        {
            var steps = new List<InstallStepType>();
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<InstallActionStartedMessage>(message => steps.Add(message.Action));

            // Only the last flag is true here; with no entry present, the uninstall step starts
            // but runs no msiexec.
            var result = InstallerManager.Install(AppDomain.CurrentDomain.BaseDirectory, true, false, false, false, true);

            Assert.Equal(InstallResultType.OK, result);
            Assert.Equal(InstallStepType.Uninstall, Assert.Single(steps));
            Assert.Empty(MsiexecCalls());
        }

        [Fact]
        public void MainViewComparesTheInstalledAndTheNewVersion()
        {
            IViewModelManager viewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();

            var viewModel = viewModelManager.CreateViewModel<ViewModelMain>("main");
            Assert.True(viewModel.IsNewInstall);
            Assert.False(viewModel.UpToDate);
            Assert.Equal("", viewModel.InstalledVersion);

            AddEntry(Registry.LocalMachine, "", Product, "1.0.0.0");
            // The view model is created again after each registry change so its checks see the new
            // entry.
            viewModel = viewModelManager.CreateViewModel<ViewModelMain>("main");
            Assert.True(viewModel.UpToDate);
            Assert.False(viewModel.IsNewInstall);
            Assert.False(viewModel.MajorUpdate);

            RemoveEntries();
            AddEntry(Registry.LocalMachine, "", Product, "0.9");
            viewModel = viewModelManager.CreateViewModel<ViewModelMain>("main");
            Assert.True(viewModel.MajorUpdate);
            Assert.False(viewModel.UpToDate);
            Assert.False(viewModel.IsNewInstall);
        }
    }
}
