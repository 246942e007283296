namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Visitor actions.
    /// </summary>
    public interface IVisitorActions
    {
        /// <summary>
        /// Shows the context menu of the visitor in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        /// <summary>
        /// Shows the card of the visitor in the ShowCardParameter.
        /// </summary>
        void ShowCard();

        void ShowNewCard();

        /// <summary>
        /// Creates the Visitor.
        /// </summary>
        /// <param name="Visitor">The Visitor.</param>
        void CreateVisitor(Person visitor);

        void DeleteVisitor(Person visitor);

        void ActivateVisitor(Person visitor);

        void DeactivateVisitor(Person visitor);
    }
}
