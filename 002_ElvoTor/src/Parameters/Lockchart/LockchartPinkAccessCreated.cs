using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Left by the apply of a dynamic key's changes when an access was given to the key that the
    /// cylinder does not hold.
    /// </summary>
    public class LockchartPinkAccessCreated : ParameterBase
    {
    }
}
