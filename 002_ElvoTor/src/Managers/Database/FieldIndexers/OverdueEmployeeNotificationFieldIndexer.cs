/*
 * Looks up the four overdue-employee notification ordinals and reads one row into an
 * OverdueEmployeeNotification inside a ValidationsIgnorer scope, with GenerateFieldIndexes called
 * first.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class OverdueEmployeeNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDPerson = -1;
        public int Status = -1;
        public int ID = -1;

        public OverdueEmployeeNotificationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(ElvoTor.Managers.Database.Interfaces.IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.IDPerson = rows.GetFieldIndex("IDPerson");
            this.Status = rows.GetFieldIndex("Status");
            this.ID = rows.GetFieldIndex("ID");
        }

        /// <summary>
        /// The mapping crosses names: the IDPerson column fills the object's ID, and the ID column
        /// fills IDNotification. For example, a row with ID 7 and IDPerson 42 gives ID 42 and
        /// IDNotification 7, and Status is a byte cast to NotificationStatus.
        /// </summary>
        public OverdueEmployeeNotification Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                return new OverdueEmployeeNotification()
                {
                    IDSystem = rows.GetInteger(this.IDSystem),
                    ID = rows.GetInteger(this.IDPerson),
                    IDNotification = rows.GetInteger(this.ID),
                    Status = (ElvoTor.Types.Notifications.NotificationStatus)rows.GetByte(this.Status),
                };
            }
        }
    }
}
