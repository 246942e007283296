/*
 * Enumerates the special validation cases; None is first and so has the value zero.
 */
namespace ElvoTor.Types.Validations {
    public enum SpecialValidationCaseType {
        None,
        KeyStandardSchedule,
        KeyAdvancedSchedule,
        KeyValidity,
    }
}
