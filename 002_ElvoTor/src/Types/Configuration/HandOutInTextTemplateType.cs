namespace ElvoTor.Types.Configuration
{
    /// <summary>
    /// Whether a text template is for hand-outs or hand-ins.
    /// </summary>
    public enum HandOutInTextTemplateType
    {
        HandOut,
        HandIn
    }
}
