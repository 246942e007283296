using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Service for the visitors who receive and return keys.
    /// </summary>
    public interface IVisitorsService
    {
        ObservableCollection<Person> GetVisitorsBySystem(int idSystem);
        void CreateVisitor(Person visitor);
        void UpdateVisitor(Person visitor);
        Person GetVisitorByID(int idSystem, int id);
        void DeleteVisitor(Person visitor);
    }
}
