/*
 * An attribute allowed only on fields, holding an exception Type that is passed to its constructor
 * and exposed read-only.
 */
using System;

namespace ElvoTor.CLIQApi.Utils
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ThrowCLIQException : Attribute
    {
        #region Global Data
        private Type _Exception;
        #endregion

        #region Constructor
        public ThrowCLIQException(Type exception)
        {
            // The type is stored unchecked, so null or a type that is not an exception is kept as
            // given.
            _Exception = exception;
        }
        #endregion

        #region Properties
        public Type Exception
        {
            get
            {
                return _Exception;
            }
        }
        #endregion
    }
}
