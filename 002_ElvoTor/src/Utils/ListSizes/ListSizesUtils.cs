namespace ElvoTor.Utils.ListSizes
{
    /// <summary>
    /// Conversions of the list sizes of cylinders and keys
    /// </summary>
    public class ListSizesUtils
    {
    }
}
