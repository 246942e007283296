/*
 * Base exception for the person group. It forwards every constructor to CustomException and gives
 * ToUserText the LanguageManager text under EXCEPTION_PERSON_BASE.
 */
using System;

using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.Persons.Base
{
	public class PersonsBaseException : CustomException
	{
		#region Ctor
		public PersonsBaseException()
			: base()
		{

		}
		public PersonsBaseException(Exception innerException)
			: base(innerException)
		{

		}
		public PersonsBaseException(string message, Exception innerException)
			: base(message, innerException)
		{

		}
		#endregion
		#region Methods
		public override string ToUserText()
		{
			return LanguageManager["EXCEPTION_PERSON_BASE"];
		}
		#endregion
	}
}
