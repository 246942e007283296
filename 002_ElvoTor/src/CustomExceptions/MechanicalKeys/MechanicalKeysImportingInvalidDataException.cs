/*
 * Exception for mechanical-key data that could not be imported. Each constructor records which
 * key, field and value were involved, then hands the remaining arguments to the group base class.
 * ToString adds those three items to the standard ExceptionData report, and ToUserText supplies
 * its own LanguageManager text in place of the group's generic one.
 */
using System;

using ElvoTor.CustomExceptions.MechanicalKeys.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.MechanicalKeys
{
	public class MechanicalKeysImportingInvalidDataException : MechanicalKeysBaseException
	{
		#region Ctor
		/// <summary>
		/// The three values are stored as given, so null or empty strings are kept and later
		/// printed as-is by ToString.
		/// </summary>
		public MechanicalKeysImportingInvalidDataException(string mechanicalKeyID, string field, string value)
			: base()
		{
			MechanicalKeyID = mechanicalKeyID;
			Field = field;
			Value = value;
		}
		public MechanicalKeysImportingInvalidDataException(string mechanicalKeyID, string field, string value, Exception innerException)
			: base(innerException)
		{
			MechanicalKeyID = mechanicalKeyID;
			Field = field;
			Value = value;
		}
		public MechanicalKeysImportingInvalidDataException(string mechanicalKeyID, string field, string value, string message, Exception innerException)
			: base(message, innerException)
		{
			MechanicalKeyID = mechanicalKeyID;
			Field = field;
			Value = value;
		}
		#endregion
		#region Properties
		#region mechanicalKeyID
		private string mechanicalKeyID;
		public string MechanicalKeyID
		{
			get { return mechanicalKeyID; }
			private set { mechanicalKeyID = value; }
		}
		#endregion
		#region field
		private string field;
		public string Field
		{
			get { return this.field; }
			private set { this.field = value; }
		}
		#endregion
		#region value
		/// <summary>
		/// Inside the getter `value` refers to this field, because only setters have the implicit
		/// parameter; the setter therefore needs `this.value` to tell the field apart from its
		/// argument.
		/// </summary>
		private string value;
		public string Value
		{
			get { return value; }
			private set { this.value = value; }
		}
		#endregion
		#endregion

		#region Methods
		/// <summary>
		/// Keeps the ExceptionData layout and appends one "Name: value" line per item, for example
		/// "Field: Name" and "Value: 12A", so a log shows exactly which imported entry failed.
		/// </summary>
		public override string ToString()
		{
			ExceptionData data = new ExceptionData(this);
			data.AddCustomData("MechanicalKeyID: " + MechanicalKeyID);
			data.AddCustomData("Field: " + Field);
			data.AddCustomData("Value: " + Value);
			return data.ToString();
		}
		public override string ToUserText()
		{
			return LanguageManager["EXCEPTION_MECHANICALKEY_IMPORT_INVALIDDATA"];
		}
		#endregion
	}
}
