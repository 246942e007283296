/*
 * Defines three exceptions raised while CKeys are brought into a system, each derived from
 * CKeysBaseException so that one catch can handle them all. Each class keeps its context in
 * properties with private setters, which three parallel constructors fill; the constructors differ
 * only in the base constructor they chain to. The ToString overrides add those values as
 * Name:value lines to an ExceptionData dump for diagnostics. ToUserText returns a fixed localized
 * message and does not include the values.
 */
using ElvoTor.CustomExceptions.Ckeys.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.CKeys
{
    /// <summary>
    /// Carries the ID, field name and raw value of the CKey entry that failed validation, all
    /// stored as strings exactly as passed.
    /// </summary>
    public class CKeysImportingInvalidDataException : CKeysBaseException
    {
        public String CKeyID { get; private set; }
        public String Field { get; private set; }
        public String Value { get; private set; }

        /// <summary>
        /// Chaining to base() leaves the message empty and the inner exception null, because the
        /// base class passes those on.
        /// </summary>
        public CKeysImportingInvalidDataException(String cKeyID, String field, String value) : base()
        {
            CKeyID = cKeyID;
            Field = field;
            Value = value;
        }

        /// <summary>
        /// Use this overload when the failure came from a lower-level exception, so that exception
        /// stays reachable as the inner exception.
        /// </summary>
        public CKeysImportingInvalidDataException(String cKeyID, String field, String value, Exception innerException) : base(innerException)
        {
            CKeyID = cKeyID;
            Field = field;
            Value = value;
        }

        public CKeysImportingInvalidDataException(String cKeyID, String field, String value, string message, Exception innerException) : base(message, innerException)
        {
            CKeyID = cKeyID;
            Field = field;
            Value = value;
        }

        public override String ToString()
        {
            ExceptionData eData = new ExceptionData(this);
            // String concatenation treats null as empty, so a null CKeyID adds just CkeyID: and
            // does not throw.
            eData.AddCustomData("CkeyID:" + CKeyID);
            eData.AddCustomData("Field:" + Field);
            eData.AddCustomData("Value:" + Value);
            return eData.ToString();
        }

        public override String ToUserText()
        {
            return LanguageManager["Ckey on line has invalid value"];
        }
    }

    /// <summary>
    /// Signals that the system file lacked a master or a replacement CKey; the two flags are stored
    /// exactly as the thrower passed them.
    /// </summary>
    public class MasterOrReplacemenetNotIncludedInSystemFileException : CKeysBaseException
    {
        public bool Master { get; private set; }
        public bool Replacement { get; private set; }

        public MasterOrReplacemenetNotIncludedInSystemFileException(bool master, bool replacement) : base()
        {
            Master = master;
            Replacement = replacement;
        }

        public MasterOrReplacemenetNotIncludedInSystemFileException(bool master, bool replacement, Exception innerException) : base(innerException)
        {
            Master = master;
            Replacement = replacement;
        }

        public MasterOrReplacemenetNotIncludedInSystemFileException(bool master, bool replacement, string message, Exception innerException) : base(message, innerException)
        {
            Master = master;
            Replacement = replacement;
        }

        public override String ToString()
        {
            ExceptionData eData = new ExceptionData(this);
            // bool.ToString gives True or False, so a call with master true and replacement false
            // adds Master:True and Replacement:False.
            eData.AddCustomData("Master:" + Master.ToString());
            eData.AddCustomData("Replacement:" + Replacement.ToString());
            return eData.ToString();
        }

        public override String ToUserText()
        {
            return LanguageManager["The System file must include all Ckeys needed for your new System"];
        }
    }

    /// <summary>
    /// Raised when imported CKeys share a CLIQ identity with a CKey already in the system; the
    /// clash is recorded as the IDSystem, CLIQGroup and CLIQUID numbers.
    /// </summary>
    public class CKeysMoreThanOneCKeyWithSameCLIQIdentityInSystemException : CKeysBaseException
    {
        public int IDSystem { get; private set; }
        public int CLIQGroup { get; private set; }
        public int CLIQUID { get; private set; }

        public CKeysMoreThanOneCKeyWithSameCLIQIdentityInSystemException(int idSystem, int cliqGroup, int cliqUID) : base()
        {
            IDSystem = idSystem;
            CLIQGroup = cliqGroup;
            CLIQUID = cliqUID;
        }

        public CKeysMoreThanOneCKeyWithSameCLIQIdentityInSystemException(int idSystem, int cliqGroup, int cliqUID, Exception innerException) : base(innerException)
        {
            IDSystem = idSystem;
            CLIQGroup = cliqGroup;
            CLIQUID = cliqUID;
        }

        public CKeysMoreThanOneCKeyWithSameCLIQIdentityInSystemException(int idSystem, int cliqGroup, int cliqUID, string message, Exception innerException) : base(message, innerException)
        {
            IDSystem = idSystem;
            CLIQGroup = cliqGroup;
            CLIQUID = cliqUID;
        }

        public override String ToString()
        {
            ExceptionData eData = new ExceptionData(this);
            // The numbers are added in the order system, group, UID; a constructor call with (7,
            // 2, 15) gives IDSystem:7, CLIQGroup:2 and CLIQUID:15.
            eData.AddCustomData("IDSystem:" + IDSystem.ToString());
            eData.AddCustomData("CLIQGroup:" + CLIQGroup.ToString());
            eData.AddCustomData("CLIQUID:" + CLIQUID.ToString());
            return eData.ToString();
        }

        public override String ToUserText()
        {
            return LanguageManager["Some of the CKeys you are trying to import have the same CLIQ Identity than a CKey already in your system."];
        }
    }
}
