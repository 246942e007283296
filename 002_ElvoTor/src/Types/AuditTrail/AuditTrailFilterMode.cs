namespace ElvoTor.Types.AuditTrail
{
    /// <summary>
    /// Which audit-trail events are read: all, those between two dates, or the last ones.
    /// </summary>
    public enum AuditTrailFilterMode
    {
        Complete,
        SpecificDates,
        NumberLastEvents
    }
}
