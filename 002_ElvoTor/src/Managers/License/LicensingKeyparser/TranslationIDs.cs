namespace ElvoTor.Managers.License.LicensingKeyparser
{
    /// <summary>
    /// Texts that Matrix translates; each name is its key in the language files.
    /// </summary>
    public enum TranslationIDs
    {
        WallPDID,
        ELSFirmwareID
    }
}
