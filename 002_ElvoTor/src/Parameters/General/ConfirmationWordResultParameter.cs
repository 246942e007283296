/*
 * ParameterBase that wraps one ConfirmationResultType value, set by the constructor and read-only
 * afterwards.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Confirmation;

namespace ElvoTor.Parameters.General
{
    /// <summary>
    /// Result of the confirmation word view.
    /// </summary>
    public class ConfirmationWordResultParameter : ParameterBase
    {
        public ConfirmationWordResultParameter(ConfirmationResultType confirmationResultType)
        {
            ConfirmationResultType = confirmationResultType;
        }

        public ConfirmationResultType ConfirmationResultType { get; private set; }
    }
}
