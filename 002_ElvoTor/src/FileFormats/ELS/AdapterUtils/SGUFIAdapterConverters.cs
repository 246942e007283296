namespace ElvoTor.FileFormats.ELS.AdapterUtils
{
    /// <summary>
    /// Conversions of SGUFI values that the adapters share.
    /// </summary>
    public class SGUFIAdapterConverters
    {
    }
}
