/*
 * Drives view models, search and report helpers the way the UI does. Helper methods build the demo
 * environment (managers, demo managers and transceivers, services, actions) and put an electronic
 * key into it. They open a view model only after queuing the parameter it reads when it is
 * created. Dynamic-key jobs are then read back through the job actions to check what each save
 * planned. The search and report tests need no locator and work on a fixed list of three persons.
 * As a member of the ServiceLocator collection, this class never runs at the same time as the
 * others that replace the global locator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.SubModel.Validity;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Limits;
using ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Fragments.Settings;
using ElvoTor.ViewModels.Views.Keys;
using ElvoTor.ViewModels.Views.HandOutInTextTemplates;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class ViewModelTests
    {
        /// <summary>
        /// Each test that needs the locator calls this itself, so the search and report tests run
        /// with no setup at all.
        /// </summary>
        private static void StartDemo()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
        }

        /// <summary>
        /// Returns a fresh collection on each call, so no test can change the data another sees.
        /// One last name contains another, and the third person's number has a letter prefix that
        /// differs from the others.
        /// </summary>
        private static ObservableCollection<Person> Persons()
        {
            return new ObservableCollection<Person>
            {
                new Person { ID = 1, FirstName = "Anna", LastName = "Smith", Number = "E1" },
                new Person { ID = 2, FirstName = "Bob", LastName = "Jones", Number = "E2" },
                new Person { ID = 3, FirstName = "Carla", LastName = "Blacksmith", Number = "V7" }
            };
        }

        [Fact]
        public void SearchListsTheRowsHoldingTheTextWhateverItsCase()
        {
            var events = new List<string>();
            ObservableCollection<Person> found = null;
            // The three callbacks run before a search, after it with the filtered rows, and on a
            // reset. This test records the first and third in the event list and keeps the
            // filtered rows from the second.
            var search = new SearchContext<Person>(e => events.Add("before"), e => found = e.FilteredData, e => events.Add("reset"));
            search.SetSourceData(Persons());

            // Matching ignores case and finds the text anywhere in a field, so both last names
            // containing it match, in source order. A non-empty search fires no reset.
            search.Search("SMITH");

            Assert.Equal(new[] { "Smith", "Blacksmith" }, found.Select(p => p.LastName));
            Assert.Equal(new[] { "before" }, events);

            // The number field is searched too: lower-case text matches person 3's upper-case
            // number.
            search.Search("v7");
            Assert.Equal(3, found.Single().ID);
        }

        [Fact]
        public void SearchRunsOnTheRowsTheViewModelHandsInAndAnEmptyTextResetsFirst()
        {
            var events = new List<string>();
            ObservableCollection<Person> found = null;
            var replacement = new ObservableCollection<Person> { new Person { ID = 9, LastName = "Smithers" } };
            // The before-search callback can replace the source. Here it swaps in a one-row list
            // for a real search and sets null for empty text.
            var search = new SearchContext<Person>(
                e => { events.Add("before:" + e.IsEmpty); e.SourceData = e.IsEmpty ? null : replacement; },
                e => found = e.FilteredData,
                e => events.Add("reset"));
            search.SetSourceData(Persons());

            search.Search("smith");
            Assert.Equal(9, found.Single().ID);

            // Empty text fires the reset first and then the before-search callback. With a null
            // source, the filtered result is an empty collection, not null.
            search.Search("");
            Assert.Empty(found);
            Assert.Equal(new[] { "before:False", "reset", "before:True" }, events);
        }

        [Fact]
        public void ReportTableColumnsAreThePlainValuesOfTheRows()
        {
            var person = new Person { ID = 4, FirstName = "Dora", LastName = "Lane", CreationDateTime = DateTime.MinValue };

            // A null subtitle becomes empty text. Headers come from the row type's properties,
            // leaving out the photo and the key collection. A DateTime.MinValue date prints as
            // empty text.
            var table = new ReportTable("Persons", null, new[] { person });

            Assert.Equal("", table.Subtitle);
            Assert.Contains("LastName", table.Headers);
            Assert.Contains("CreationDateTime", table.Headers);
            Assert.DoesNotContain(table.Headers, h => h == "Photo" || h == "Keys");
            List<string> row = table.Rows.Single();
            Assert.Equal("Lane", row[table.Headers.IndexOf("LastName")]);
            Assert.Equal("", row[table.Headers.IndexOf("CreationDateTime")]);
            // With no rows, the table has no headers.
            Assert.Empty(new ReportTable("Persons", "", new Person[0]).Headers);

            // Named columns keep the order given and drop any name with no matching property.
            // Values are turned into text, so ID 4 reads as "4".
            var named = new ReportTable("Persons", "", new[] { person }, "LastName", "Missing", "ID");
            Assert.Equal(new[] { "LastName", "ID" }, named.Headers);
            Assert.Equal(new[] { "Lane", "4" }, named.Rows.Single());
        }

        [Fact]
        public void GeneralSettingsListTheHandOutAndTheHandInTexts()
        {
            // Both templates exist before the fragment is created, so the fragment must read them
            // when it is created. Each one must then appear only in the list for its own type.
            StartDemo();
            IHandOutInTextTemplatesService templates = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>();
            templates.CreateHandOutInTextTemplate(new HandOutInTextTemplate { Name = "Given", TemplateText = "Handed out.", TemplateType = HandOutInTextTemplateType.HandOut });
            templates.CreateHandOutInTextTemplate(new HandOutInTextTemplate { Name = "Back", TemplateText = "Handed in.", TemplateType = HandOutInTextTemplateType.HandIn });

            var settings = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentGeneralSettings>("TestFragment");

            Assert.Contains(settings.HandOutTextTemplates, t => t.Name == "Given");
            Assert.DoesNotContain(settings.HandOutTextTemplates, t => t.Name == "Back");
            Assert.Contains(settings.HandInTextTemplates, t => t.Name == "Back");
        }

        [Fact]
        public void TextTemplateCardSavesANewTemplateThatTheGeneralSettingsListShows()
        {
            StartDemo();
            IViewModelManager viewModels = ServiceLocator.Current.GetService<IViewModelManager>();
            var settings = viewModels.CreateViewModel<ViewModelFragmentGeneralSettings>("TestFragment");
            var changed = new List<string>();
            settings.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // The card reads this parameter when it is created, so it must be queued before
            // CreateViewModel. Saving must raise PropertyChanged for the hand-out list on the
            // fragment that is already open, and that list must then include the new template.
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new ShowNewHandOutTextTemplateCardParameter(new HandOutInTextTemplate { TemplateType = HandOutInTextTemplateType.HandOut }));
            var card = viewModels.CreateViewModel<ViewModelHandOutInTextTemplateCard>("TestCard");

            card.Name = "Lent";
            card.TemplateText = "Lent out.";
            card.SaveCommand.Execute(null);

            Assert.Contains(nameof(settings.HandOutTextTemplates), changed);
            Assert.Contains(settings.HandOutTextTemplates, t => t.Name == "Lent" && t.TemplateText == "Lent out.");
            Assert.DoesNotContain(settings.HandInTextTemplates, t => t.Name == "Lent");
        }

        [Fact]
        public void NewCylindersAndScheduleSlotsAreAllowedWhileThereIsRoom()
        {
            StartDemo();
            ICylindersService cylinders = ServiceLocator.Current.GetService<ICylindersService>();
            cylinders.DataLoaded = true;
            cylinders.CreateCylinder(new Cylinder { ID = 1, IDSystem = 1, Position = 1, AccessesIndex = 1, COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]) });

            // With the one cylinder above in place, a total of up to ushort.MaxValue must be
            // accepted: 1 + 65534 passes, and 1 + 65535 is refused.
            Assert.True(ApplicationLimits.Current.CanCreateAmmountOfCylinders(1, ushort.MaxValue - 1));
            Assert.False(ApplicationLimits.Current.CanCreateAmmountOfCylinders(1, ushort.MaxValue));

            var schedule = new KeyAdvancedSchedule();
            // With 254 slots another one may be added. Once 255 are there, the check says no, so
            // the cap is byte.MaxValue slots.
            for (int i = 0; i < byte.MaxValue - 1; i++)
                schedule.Slots.Add(new KeyAdvancedScheduleSlot());
            Assert.True(ApplicationLimits.Current.CanCreateKeyAdvancedScheduleSlot(schedule));
            schedule.Slots.Add(new KeyAdvancedScheduleSlot());
            Assert.False(ApplicationLimits.Current.CanCreateKeyAdvancedScheduleSlot(schedule));
        }

        /// <summary>
        /// Demo mode with the actions, and an electronic key (ID 5) of the given kind, always
        /// valid, with a standard schedule.
        /// </summary>
        private static ElectronicKey StartDemoWithKey(KeyDeviceType deviceType)
        {
            StartDemo();
            ElectronicKey key = new ElectronicKey { ID = 5, IDSystem = 1, DeviceType = deviceType, ScheduleMode = KeyScheduleMode.Standard, ScheduleData = new KeyStandardSchedule() };
            ServiceLocator.Current.GetService<IElectronicKeysService>().CreateElectronicKey(key);
            // Tests read this same instance after saving and expect the service to have updated it
            // in place.
            return key;
        }

        /// <summary>
        /// The parameter is queued first, since the new view model reads it when it is created.
        /// </summary>
        private static T OpenFromMenu<T>(ParameterBase parameter) where T : ViewModelBase, new()
        {
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(parameter);
            return ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<T>("TestView");
        }

        private static ObservableCollection<Job> KeyJobs()
        {
            // Lists the dynamic-key jobs of system 1. This is how the tests see what a save
            // planned.
            return ServiceLocator.Current.GetService<IJobActions>().GetDynamicKeyJobsBySystem(1);
        }

        [Fact]
        public void ValidityCardSavesTheKeyAndPlansOneValidityJobWithTheOldValidity()
        {
            ElectronicKey key = StartDemoWithKey(KeyDeviceType.DynamicKey);
            var card = OpenFromMenu<ViewModelElectronicKeyValidityCard>(new ShowCardParameter(key));
            card.ValidityMode = KeyValidityMode.FromTo;
            card.ValidityFrom = new DateTime(2026, 1, 1);

            // A FromTo validity with only a start date cannot be saved.
            Assert.False(card.SaveCommand.CanExecute(null));

            card.ValidityTo = new DateTime(2026, 2, 1);
            card.SaveCommand.Execute(null);

            ElectronicKey saved = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(1, 5);
            Assert.Equal(KeyValidityMode.FromTo, saved.ValidityMode);
            Assert.Equal(new DateTime(2026, 2, 1), saved.ValidityTo);
            // The job's extra data holds the validity from before the save, which is the key's
            // starting Always mode.
            Job job = Assert.Single(KeyJobs());
            Assert.Equal(JobType.Validity, job.Type);
            Assert.Equal(JobReason.UpdateValidity, job.Reason);
            var original = new JobExtraDataOriginalValidity();
            original.Deserialize(job.ExtraData);
            Assert.Equal(KeyValidityMode.Always, original.ValidityMode);

            // A second save, now with Never, clears the dates on the stored key that saved still
            // refers to. It still leaves a single validity job and does not add another.
            card = OpenFromMenu<ViewModelElectronicKeyValidityCard>(new ShowCardParameter(key));
            card.ValidityMode = KeyValidityMode.Never;
            card.SaveCommand.Execute(null);

            Assert.Equal(KeyValidityMode.Never, saved.ValidityMode);
            Assert.Null(saved.ValidityFrom);
            Assert.Single(KeyJobs());
        }

        [Fact]
        public void NormalKeyValidityCardRefusesAFromToRange()
        {
            ElectronicKey key = StartDemoWithKey(KeyDeviceType.NormalKey);
            var card = OpenFromMenu<ViewModelElectronicKeyValidityCard>(new ShowCardParameter(key));
            card.ValidityMode = KeyValidityMode.FromTo;
            card.ValidityFrom = new DateTime(2026, 1, 1);
            card.ValidityTo = new DateTime(2026, 2, 1);

            // A normal key refuses a FromTo range even with both dates set, while the dynamic key
            // in the previous test accepts one.
            Assert.False(card.SaveCommand.CanExecute(null));
        }

        [Fact]
        public void SyncTimeCardSavesTheDaylightSavingDatesAndPlansAValidityJob()
        {
            ElectronicKey key = StartDemoWithKey(KeyDeviceType.DynamicKey);
            var card = OpenFromMenu<ViewModelElectronicKeySyncTimeCard>(new ShowCardParameter(key));
            // A summer date later than the winter date blocks saving. Swapping the two dates
            // allows it.
            card.DSTSummer = new DateTime(2026, 10, 25);
            card.DSTWinter = new DateTime(2026, 3, 29);

            Assert.False(card.SaveCommand.CanExecute(null));

            card.DSTSummer = new DateTime(2026, 3, 29);
            card.DSTWinter = new DateTime(2026, 10, 25);
            card.SaveCommand.Execute(null);

            Assert.Equal(new DateTime(2026, 10, 25), ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(1, 5).DSTWinter);
            Assert.Equal(JobType.Validity, Assert.Single(KeyJobs()).Type);
        }

        [Fact]
        public void ScheduleCardEditsACopyAndOnSaveGivesTheKeyItsScheduleAndPlansAScheduleJob()
        {
            ElectronicKey key = StartDemoWithKey(KeyDeviceType.DynamicKey);
            // The schedule card takes the key wrapped in a list-item adapter and edits a copy, so
            // the key's own Monday stays off until the save.
            var card = OpenFromMenu<ViewModelElectronicKeyScheduleCard>(new ShowKeyScheduleCardParameter(new KeyListItemElectronicKeyAdapter(key)));
            card.Schedule.KeyStandardSchedule.Monday.Enabled = true;

            Assert.False(((KeyStandardSchedule)key.ScheduleData).Monday.Enabled);

            // Saving writes the schedule back to the key and queues a ScheduleUpdatedParameter. It
            // also plans one schedule job whose extra data keeps the old schedule, with Monday
            // still off.
            card.SaveCommand.Execute(null);

            IParameterManager parameters = ServiceLocator.Current.GetService<IParameterManager>();
            Assert.True(parameters.ExistsParameter<ScheduleUpdatedParameter>());
            Assert.True(((KeyStandardSchedule)key.ScheduleData).Monday.Enabled);
            Job job = Assert.Single(KeyJobs());
            Assert.Equal(JobReason.UpdateSchedule, job.Reason);
            var original = new JobExtraDataOriginalSchedule();
            original.Deserialize(job.ExtraData);
            Assert.False(original.MondayEnabled);
        }
    }
}
