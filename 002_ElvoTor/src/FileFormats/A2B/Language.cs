namespace ElvoTor.FileFormats.A2B
{
    /// <summary>
    /// Names of the fields of a migration file that an issue or an error names.
    /// </summary>
    public static class Language
    {
        public const string FIELD_CKey = "C-Key";
        public const string FIELD_Job = "Job";
        public const string FIELD_HandOut_Person = "Hand-out person";
        public const string FIELD_HandOut_KeyId = "Hand-out key ID";
        public const string FIELD_HandOut_KeyType = "Hand-out key type";
    }
}
