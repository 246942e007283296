namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Employee actions.
    /// </summary>
    public interface IEmployeeActions
    {
        /// <summary>
        /// Shows the context menu of the employee in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        /// <summary>
        /// Shows the card of the employee in the ShowCardParameter.
        /// </summary>
        void ShowCard();

        void ShowNewCard();

        void CreateEmployee(Person employee);

        void DeleteEmployee(Person employee);

        void DeactivateEmployee(Person employee);

        void ActivateEmployee(Person employee);
    }
}
