namespace ElvoTor.Types.CKeyTasks
{
    /// <summary>
    /// Kind of task a C-Key carries to a cylinder.
    /// </summary>
    public enum CKeyTaskType
    {
        AddKeyToLOAK,
        DeleteKeyFromLOAK,
        AddKeyToLOUK,
        DeleteKeyFromLOUK,
        AddKeyGroupToLOAK,
        DeleteKeyGroupFromLOAK,
        WriteListSizes,
        ReadListSizes,
        ReadAuditTrail,
        SwitchAuditTrail,
        ReadCOptions,
        WriteCOptions
    }
}
