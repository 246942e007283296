/*
 * Holds a SpecialValidationCases object. A fresh instance is created in the constructor, so the
 * property is not null unless null is assigned later. The setter raises no change notification.
 */
using ElvoTor.Utils.Base;
using ElvoTor.Utils.Validations;

namespace ElvoTor.Context
{
    public class ProgramContextValidation : PropertyChangedNotifier
    {
        private SpecialValidationCases _SpecialValidationCases;

        public ProgramContextValidation()
        {
            SpecialValidationCases = new SpecialValidationCases();
        }

        public SpecialValidationCases SpecialValidationCases
        {
            get
            {
                return _SpecialValidationCases;
            }

            set
            {
                _SpecialValidationCases = value;
            }
        }
    }
}
