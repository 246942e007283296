using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Asks to bring the lockchart to the front.
    /// </summary>
    public class FocusToLockchartRequestMessage : MessageBase
    {
    }
}
