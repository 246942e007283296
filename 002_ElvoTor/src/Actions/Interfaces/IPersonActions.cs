/*
 * Person actions: template export, person import, a person's access report and event log card, and
 * marking a person's key lost for a user.
 */
namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Person actions.
    /// </summary>
    public interface IPersonActions
    {
        void ExportTemplate();

        void ImportPersons();

        void ShowKeyCylinderAccessReport(int idSystem, int idPerson, Person person);

        void ShowEventLogsCard(Person person);

        void MarkKeyAsLost(int idSystem, int idPerson, int idUser);
    }
}
