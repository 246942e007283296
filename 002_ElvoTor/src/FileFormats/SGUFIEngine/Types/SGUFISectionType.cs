namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    /// <summary>
    /// Kind of section of an SGUFI file, as its tag in the file gives it.
    /// </summary>
    public enum SGUFISectionType
    {
        System = 1,
        SystemCLIQInfo = 2,
        Persons = 3,
        PersonBySystem = 4,
        Cylinders = 5,
        Firmwares = 6,
        EncryptedFirmwares = 7,
        ElectronicProducts = 8,
        RemotePDs = 9,
        ExtSchedules = 10,
        HandOuts = 11,
        HandOutsHistoricHeaders = 12,
        HandOutsHistoricDetails = 13,
        TaskList = 14,
        PrevTaskList = 15
    }
}
