using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.General;
using ElvoTor.CLIQApi.Types;
using System;
using System.Reflection;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Tools for easy manipulation of the CLIQAPIError enum
    /// </summary>
    public static class CLIQAPIErrorExtensions
    {
        /// <summary>
        /// Throws the corresponding exception according to the error if it is required
        /// </summary>
        /// <param name="error"></param>
        public static void ThrowException(this CLIQAPIError error)
        {
            // Ignore if no error or no change error
            if (CLIQAPIError.OK == error || CLIQAPIError.NoChange == error)
                return;

            // Out of memory error from the ACK
            if (CLIQAPIError.ACKError_OutOfMemory == error)
                throw new CLIQAPIACKCKeyOutOfMemoryException();

            // Get the exception enum attribute and throw it if it exists
            FieldInfo oFieldInfo = error.GetType().GetField(error.ToString());
            // The exception type comes from a ThrowCLIQException attribute on the enum field. A
            // value with no attribute throws CLIQAPIUnknownErrorException unless it is marked
            // IgnoreCLIQException.
            var oThrowCLIQException = (ThrowCLIQException)oFieldInfo.GetCustomAttribute(typeof(ThrowCLIQException));
            if (oThrowCLIQException == null)
            {
                if ((IgnoreCLIQException)oFieldInfo.GetCustomAttribute(typeof(IgnoreCLIQException)) != null)
                    return;
                throw new CLIQAPIUnknownErrorException((int)error);
            }

            // Throw the corresponding exception
            throw (Exception)Activator.CreateInstance(oThrowCLIQException.Exception);
        }
    }
}
