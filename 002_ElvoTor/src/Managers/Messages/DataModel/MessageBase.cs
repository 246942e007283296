namespace ElvoTor.Managers.Messages.DataModel
{
    /// <summary>
    /// Base of the messages that parts of the program send to each other through the message
    /// manager.
    /// </summary>
    public abstract class MessageBase
    {
    }
}
