/*
 * Base exception for the mechanical-key group. Its three constructors pass their arguments
 * unchanged to CustomException, and ToUserText returns the text that LanguageManager holds under
 * the key EXCEPTION_MECHANICALKEY_BASE.
 */
using System;

using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.MechanicalKeys.Base
{
	public class MechanicalKeysBaseException : CustomException
	{
		#region Ctor
		public MechanicalKeysBaseException()
			: base()
		{

		}
		public MechanicalKeysBaseException(Exception innerException)
			: base(innerException)
		{

		}
		public MechanicalKeysBaseException(string message, Exception innerException)
			: base(message, innerException)
		{

		}
		#endregion
		#region Methods
		public override string ToUserText()
		{
			return LanguageManager["EXCEPTION_MECHANICALKEY_BASE"];
		}
		#endregion
	}
}
