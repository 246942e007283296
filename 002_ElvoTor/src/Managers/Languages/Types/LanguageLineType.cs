namespace ElvoTor.Managers.Languages.Types
{
    /// <summary>
    /// Kind of a line of a language file.
    /// </summary>
    public enum LanguageLineType
    {
        /// <summary>
        /// Blank line.
        /// </summary>
        Empty,

        /// <summary>
        /// Line starting with ';'.
        /// </summary>
        Comment,

        /// <summary>
        /// LANGUAGE=ID|Name|English name
        /// </summary>
        Header,

        /// <summary>
        /// KEY=Text
        /// </summary>
        Text
    }
}
