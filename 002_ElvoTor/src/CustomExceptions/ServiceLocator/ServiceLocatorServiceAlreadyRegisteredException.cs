/*
 * Exception for a service type that is registered a second time. Each constructor stores the type
 * in a private field that has no public accessor, so the type appears only in the ToString report.
 * ToUserText returns the matching LanguageManager text.
 */
using System;

using ElvoTor.CustomExceptions.ServiceLocator.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.ServiceLocator
{
	public class ServiceLocatorServiceAlreadyRegisteredException : ServiceLocatorBaseException
	{
		#region Ctor
		public ServiceLocatorServiceAlreadyRegisteredException(Type serviceType)
			: base()
		{
			this.serviceType = serviceType;
		}
		public ServiceLocatorServiceAlreadyRegisteredException(Type serviceType, Exception innerException)
			: base(innerException)
		{
			this.serviceType = serviceType;
		}
		public ServiceLocatorServiceAlreadyRegisteredException(Type serviceType, string message, Exception innerException)
			: base(message, innerException)
		{
			this.serviceType = serviceType;
		}
		#endregion
		#region Fields
		private Type serviceType;
		#endregion

		#region Methods
		public override string ToString()
		{
			ExceptionData data = new ExceptionData(this);
			// ToString is called on serviceType directly, so this needs a non-null type; a null
			// one would throw while the report is being built.
			data.AddCustomData("ServiceType: " + serviceType.ToString());
			return data.ToString();
		}
		public override string ToUserText()
		{
			return LanguageManager["EXCEPTION_SERVICELOCATOR_SERVICEALREADYREGISTERED"];
		}
		#endregion
	}
}
