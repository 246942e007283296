/*
 * Checks the core managers that AppController registers: one-shot parameters, message delivery,
 * language lookup and fallback, where the technical log is written, the person cache, the language
 * left active by an automatic system backup, and that every status and access-change enum value
 * has a text. Each test resolves what it needs from ServiceLocator.Current. The constructor fills
 * that locator with managers before every test, because xUnit builds a new instance of the class
 * per test. Tests that need services, actions or demo-mode parts register those themselves first.
 */
using System;
using System.IO;
using System.Linq;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Languages.Exceptions;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Sharing this collection name with ImportTests makes xUnit run the two classes one after the
    /// other, so no two tests re-register ServiceLocator.Current at the same time.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FoundationTests
    {
        /// <summary>
        /// A parameter holding one int, so the test can tell which of two added parameters a lookup
        /// returned.
        /// </summary>
        private class TestParameter : ParameterBase
        {
            public TestParameter(string id, int value) : base(id)
            {
                Value = value;
            }

            public int Value { get; private set; }
        }

        /// <summary>
        /// An empty message type whose only role is to be the subscription key in the messaging
        /// test.
        /// </summary>
        private class TestMessage : MessageBase
        {
        }

        public FoundationTests()
        {
            new AppController().RegisterManagers();
        }

        [Fact]
        public void ParameterIsReadOnceThenRemoved()
        {
            IParameterManager parameterManager = ServiceLocator.Current.GetService<IParameterManager>();

            parameterManager.AddParameter(new TestParameter("view1", 1));
            parameterManager.AddParameter(new TestParameter("view2", 2));

            Assert.True(parameterManager.ExistsParameter<TestParameter>());
            // Fetching by ID returns the parameter and takes it out of the store, so asking for
            // the same ID again gives null.
            Assert.Equal(2, parameterManager.GetParameter<TestParameter>("view2").Value);
            Assert.Null(parameterManager.GetParameter<TestParameter>("view2"));
            // With view2 gone, the lookup without an ID can only return view1 (value 1), and that
            // read leaves no parameter of this type.
            Assert.Equal(1, parameterManager.GetParameter<TestParameter>().Value);
            Assert.False(parameterManager.ExistsParameter<TestParameter>());
        }

        [Fact]
        public void MessageReachesSubscriberUntilUnsubscribed()
        {
            IMessageManager messageManager = ServiceLocator.Current.GetService<IMessageManager>();
            int received = 0;
            System.Action<TestMessage> handler = message => received++;

            messageManager.Subscribe(handler);
            // Both Send and Process reach the handler before the next line runs, which is why the
            // count can be read right away; each adds one.
            messageManager.Send(new TestMessage());
            messageManager.Process(new TestMessage());

            messageManager.Unsubscribe(handler);
            // After unsubscribing, this third message must not be counted, so the total stays at
            // 2.
            messageManager.Send(new TestMessage());

            Assert.Equal(2, received);
        }

        [Fact]
        public void DefaultLanguageResolvesTheKeysTheCodeAsksFor()
        {
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

            // Available languages must be loaded before a language can be activated or looked up.
            languageManager.LoadAvailableLanguages();

            Assert.Equal("es-ES", languageManager.ActivateDefaultLanguage());
            // Keys may be code names or whole source texts, including ones with line breaks; with
            // Spanish active these keys are still expected to give the texts shown, while the
            // exceptions key gives Spanish.
            Assert.Equal("Cancel", languageManager["BUTTON_CANCEL"]);
            Assert.Equal("Copying...", languageManager["Copiando..."]);
            Assert.StartsWith("The System file is not compatible", languageManager["The System file is not compatible with the type of database you are currently logged into.\r\n\r\nCheck you are logged in to the correct database"]);
            Assert.Equal("Error del gestor de idiomas.", languageManager["exceptions.language_manager_exception"]);
            // A key with no text comes back as the key itself prefixed with -*, the marker the
            // last test searches for.
            Assert.Equal("-*NO_SUCH_KEY", languageManager["NO_SUCH_KEY"]);
        }

        [Fact]
        public void LanguageWithoutFileKeepsTheLoadedOneUntilTheDefaultComesBack()
        {
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            languageManager.LoadAvailableLanguages();

            languageManager.LoadLanguage("en-US");
            // A language with no file throws, and the language loaded before it stays active.
            Assert.Throws<LanguageManagerLanguageFileNotFoundException>(() => languageManager.LoadLanguage("XX"));

            Assert.Equal("en-US", languageManager.IDLanguage);
            // The upper-case key here and the lower-case key in the previous test give matching
            // texts, so lookup ignores case for this key.
            Assert.Equal("Language manager error.", languageManager["EXCEPTIONS.LANGUAGE_MANAGER_EXCEPTION"]);
            Assert.Equal("es-ES", languageManager.ActivateDefaultLanguage());
            Assert.Equal("Error del gestor de idiomas.", languageManager["EXCEPTIONS.LANGUAGE_MANAGER_EXCEPTION"]);
        }

        [Fact]
        public void TechnicalLogIsWrittenWhereTheLocationManagerSays()
        {
            string text = "Technical log test " + Guid.NewGuid();

            ServiceLocator.Current.GetService<ILogManager>().LogTechnical(text);

            // The log file is named by today's date in yyyyMMdd form followed by _Technical.log,
            // inside the folder the location manager reports.
            string logFile = Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), DateTime.Now.ToString("yyyyMMdd") + "_Technical.log");
            Assert.Contains(" Description: " + text, File.ReadAllText(logFile));
        }

        [Fact]
        public void CachedEntityIsFoundByIDUntilRemoved()
        {
            // The constructor registers only managers, so this test registers services before
            // resolving the persons service.
            new AppController().RegisterServices();
            IPersonsService personsService = ServiceLocator.Current.GetService<IPersonsService>();
            personsService.DataLoaded = true;
            Person person = new Person { ID = 7, IDSystem = 1, Number = "P7", Type = PersonType.Employee };

            personsService.CreatePerson(person);
            // The cache must hand back the very instance created, found by system 1 and ID 7; ID 8
            // in the same system finds nothing.
            Assert.Same(person, personsService.GetPersonByID(1, 7));
            Assert.Null(personsService.GetPersonByID(1, 8));

            personsService.DeletePerson(person);
            Assert.Null(personsService.GetPersonByID(1, 7));
        }

        [Fact]
        public void AutomaticSystemBackupFindsTheEnglishLanguageAndKeepsTheUsersOne()
        {
            AppController appController = new AppController();
            // Demo-mode managers and transceivers, services and actions must all be registered
            // before the backup action can be resolved and run.
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            languageManager.LoadAvailableLanguages();
            languageManager.ActivateDefaultLanguage();
            // The backup works on the current system, so one with system number 100200 is set
            // first.
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = 1, SystemNumber = "100200" };

            // The progress view needs WPF; the file name is made before it.
            Exception exception = Record.Exception(() => ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(true));

            // Any exception from the WPF part is accepted except the missing-language-file one,
            // and the user's Spanish must still be active afterwards.
            Assert.IsNotType<LanguageManagerLanguageFileNotFoundException>(exception);
            Assert.Equal("es-ES", languageManager.IDLanguage);
        }

        [Fact]
        public void EventLogTextsOfStatusesAndAccessChangesStandInEveryLanguage()
        {
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            languageManager.LoadAvailableLanguages();
            // Gathers every value of the two status enums and the two access-change enums into one
            // array, boxed so that the four enum types can sit together.
            object[] values = Enum.GetValues(typeof(CylinderStatus)).Cast<object>().Concat(Enum.GetValues(typeof(KeyStatus)).Cast<object>())
                .Concat(Enum.GetValues(typeof(EventAccessChangeType)).Cast<object>()).Concat(Enum.GetValues(typeof(EventAccessChangedElementType)).Cast<object>()).ToArray();

            foreach (string idLanguage in new[] { "en-US", "es-ES" })
            {
                languageManager.LoadLanguage(idLanguage);
                // ToString gives each member's name, which is used as the language key; a -*
                // prefix would mean no text, so no value may get one in either language.
                Assert.DoesNotContain(values, value => languageManager[value.ToString()].StartsWith("-*"));
            }
        }
    }
}
