/*
 * Carries no data; it is sent once a non-migration batch has run all its updates.
 */
using ElvoTor.Managers.Messages.DataModel;


namespace ElvoTor.Managers.DBUpdates.Messages
{
    public class DBUpdatesDoneMessage : MessageBase
    {
    }
}
