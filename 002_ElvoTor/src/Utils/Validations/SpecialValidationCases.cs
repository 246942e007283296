namespace ElvoTor.Utils.Validations
{
    /// <summary>
    /// Validation cases that the program context holds for the current session.
    /// </summary>
    public class SpecialValidationCases
    {
    }
}
