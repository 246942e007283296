/*
 * Defines the exceptions raised when a system is migrated or imported and its data fails a check,
 * all derived from SystemsBaseException so that one catch can handle them. Six of the seven
 * classes carry no data of their own; they have only the three usual constructors and a localized
 * ToUserText, and they inherit ToString. Only
 * SystemsMoreThanOneSystemWithSameSystemNumberException stores a value, the clashing SystemNumber,
 * and adds it to the ExceptionData dump.
 */
using ElvoTor.CustomExceptions.Systems.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Systems
{
    /// <summary>
    /// Its user text names master or system CKeys with incorrect or missing Positions; no position
    /// data is kept, so the caller has to log it.
    /// </summary>
    public class SystemsMigratingIncorrectPositionValuesException : SystemsBaseException
    {
        public SystemsMigratingIncorrectPositionValuesException() : base()
        {

        }

        public SystemsMigratingIncorrectPositionValuesException(Exception innerException) : base(innerException)
        {

        }

        public SystemsMigratingIncorrectPositionValuesException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override String ToUserText()
        {
            return LanguageManager["Master CKeys or system's CKeys have incorrect/missing Positions"];
        }
    }

    /// <summary>
    /// Although the name lacks the Exception suffix, it derives from SystemsBaseException like the
    /// rest and is caught the same way. Its text refers to locally created CKey Positions that
    /// differ from those stored in the System.
    /// </summary>
    public class SystemsReplacementProcessNeeded : SystemsBaseException
    {
        public SystemsReplacementProcessNeeded() : base()
        {

        }

        public SystemsReplacementProcessNeeded(Exception innerException) : base(innerException)
        {

        }

        public SystemsReplacementProcessNeeded(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override String ToUserText()
        {
            return LanguageManager["Locally created CKeys Position don't match assigned Positions stored in System"];
        }
    }

    /// <summary>
    /// Signals a file that contains a System Type that is not accepted; the type itself is not
    /// kept, so the user text cannot name it.
    /// </summary>
    public class SystemsImportingSystemTypeNotValidDatabaseException : SystemsBaseException
    {
        public SystemsImportingSystemTypeNotValidDatabaseException() : base()
        {

        }

        public SystemsImportingSystemTypeNotValidDatabaseException(Exception innerException) : base(innerException)
        {

        }

        public SystemsImportingSystemTypeNotValidDatabaseException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override String ToUserText()
        {
            return LanguageManager["The File is not a valid accepted by CLIQ Manager. It contains a System Type not valid."];
        }
    }

    /// <summary>
    /// Signals a system file that does not fit the database the user is logged into; the text
    /// points the user at the login, not at the file.
    /// </summary>
    public class SystemsImportingAACodeNotCompantibleWithCurrentDatabaseException : SystemsBaseException
    {
        public SystemsImportingAACodeNotCompantibleWithCurrentDatabaseException() : base()
        {

        }

        public SystemsImportingAACodeNotCompantibleWithCurrentDatabaseException(Exception innerException) : base(innerException)
        {

        }

        public SystemsImportingAACodeNotCompantibleWithCurrentDatabaseException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override String ToUserText()
        {
            // If the lookup returns the key text unchanged, each \r\n\r\n shows as a blank line
            // between paragraphs.
            return LanguageManager["The System file is not compatible with the type of database you are currently logged into.\r\n\r\nCheck you are logged in to the correct database"];
        }
    }

    /// <summary>
    /// The user text describes a system with CKey Groups that cannot be imported if CKeys with a
    /// CLIQ Group already exist or will be created later.
    /// </summary>
    public class SystemsImportingSystemsWithCylinderGroupsNotSupportedException : SystemsBaseException
    {
        public SystemsImportingSystemsWithCylinderGroupsNotSupportedException() : base()
        {

        }

        public SystemsImportingSystemsWithCylinderGroupsNotSupportedException(Exception innerException) : base(innerException)
        {

        }

        public SystemsImportingSystemsWithCylinderGroupsNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override String ToUserText()
        {
            return LanguageManager["The system contains CKey Groups.\r\n\r\nCLIQ Manager does not support this yet.\r\n\r\nThis means you cannot import this system if CKeys with CLIQ Group have already been created (imported or locally) or they are going to be created in the system database later on."];
        }
    }

    /// <summary>
    /// Signals that an import was rejected for not being an AES system; the type that was found is
    /// not recorded.
    /// </summary>
    public class SystemsImportingOnlyAESSystemsAcceptedException : SystemsBaseException
    {
        public SystemsImportingOnlyAESSystemsAcceptedException() : base()
        {

        }

        public SystemsImportingOnlyAESSystemsAcceptedException(Exception innerException) : base(innerException)
        {

        }

        public SystemsImportingOnlyAESSystemsAcceptedException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override String ToUserText()
        {
            return LanguageManager["CLIQ Manager Admin supports AES Systems imports"];
        }
    }

    /// <summary>
    /// Raised when an imported system's System Number matches a system already present; the number
    /// is kept as a string exactly as passed.
    /// </summary>
    public class SystemsMoreThanOneSystemWithSameSystemNumberException : SystemsBaseException
    {
        public String SystemNumber { get; private set; }

        public SystemsMoreThanOneSystemWithSameSystemNumberException(string systemNumber) : base()
        {
            SystemNumber = systemNumber;
        }

        public SystemsMoreThanOneSystemWithSameSystemNumberException(string systemNumber, Exception innerException) : base(innerException)
        {
            SystemNumber = systemNumber;
        }

        public SystemsMoreThanOneSystemWithSameSystemNumberException(string systemNumber, string message, Exception innerException) : base(message, innerException)
        {
            SystemNumber = systemNumber;
        }

        public override String ToString()
        {
            ExceptionData eData = new ExceptionData(this);
            // No numeric conversion happens, so 0042 is added as SystemNumber:0042 with its zeros,
            // and a null number adds SystemNumber: alone.
            eData.AddCustomData("SystemNumber:" + SystemNumber);
            return eData.ToString();
        }

        public override String ToUserText()
        {
            return LanguageManager["You are trying to import a system that has the same System Number than a system already in your system."];
        }
    }
}
