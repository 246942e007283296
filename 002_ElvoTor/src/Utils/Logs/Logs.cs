namespace ElvoTor.Utils.Logs
{
    /// <summary>
    /// Texts of the technical log.
    /// </summary>
    public static class Logs
    {
        /// <summary>
        /// Texts of the revalidation settings of an electronic key.
        /// </summary>
        public static class PCKRevalidation
        {
            public const string StandardCKeyAuthenticationOK = "PCK revalidation: C-Key authenticated.";
            public const string WrongADMINISTRATORKeyInAuthentication = "PCK revalidation: the C-Key inserted is not the approver C-Key.";
            public const string CircuitBreakerCKeyAuthenticationOK = "PCK revalidation: approver C-Key authentication: ";
        }
    }
}
