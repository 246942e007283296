/*
 * Base exception for the service-locator group. Its constructors pass straight through to
 * CustomException, and ToUserText looks up EXCEPTION_SERVICELOCATOR_BASE in LanguageManager.
 */
using System;

using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.ServiceLocator.Base
{
	public class ServiceLocatorBaseException : CustomException
	{
		#region Ctor
		public ServiceLocatorBaseException()
			: base()
		{

		}
		public ServiceLocatorBaseException(Exception innerException)
			: base(innerException)
		{

		}
		public ServiceLocatorBaseException(string message, Exception innerException)
			: base(message, innerException)
		{

		}
		#endregion
		#region Methods
		public override string ToUserText()
		{
			return LanguageManager["EXCEPTION_SERVICELOCATOR_BASE"];
		}
		#endregion
	}
}
