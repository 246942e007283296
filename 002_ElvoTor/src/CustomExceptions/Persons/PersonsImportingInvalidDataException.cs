/*
 * Exception for person data that could not be imported. The only extra detail it carries is the
 * employee number of the failing entry, which every constructor stores before the remaining
 * arguments go to PersonsBaseException. ToString includes that number in the report, and
 * ToUserText returns the person-import message.
 */
using System;

using ElvoTor.CustomExceptions.Persons.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.Persons
{
	public class PersonsImportingInvalidDataException : PersonsBaseException
	{
		#region Ctor
		public PersonsImportingInvalidDataException(string employeeNumber)
			: base()
		{
			EmployeeNumber = employeeNumber;
		}
		public PersonsImportingInvalidDataException(string employeeNumber, Exception innerException)
			: base(innerException)
		{
			EmployeeNumber = employeeNumber;
		}
		public PersonsImportingInvalidDataException(string employeeNumber, string message, Exception innerException)
			: base(message, innerException)
		{
			EmployeeNumber = employeeNumber;
		}
		#endregion
		#region Properties
		private string employeeNumber;
		public string EmployeeNumber
		{
			get { return employeeNumber; }
			private set { employeeNumber = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Builds the standard ExceptionData report and appends a single line, for example
		/// "EmployeeNumber: 4711". A null number produces the line with nothing after the colon.
		/// </summary>
		public override string ToString()
		{
			ExceptionData data = new ExceptionData(this);
			data.AddCustomData("EmployeeNumber: " + EmployeeNumber);
			return data.ToString();
		}
		public override string ToUserText()
		{
			return LanguageManager["EXCEPTION_PERSON_IMPORT_INVALIDDATA"];
		}
		#endregion
	}
}
