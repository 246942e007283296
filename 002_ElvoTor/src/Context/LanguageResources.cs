/*
 * Holds the string keys used to look up the texts of the visitor actions. Each constant's value
 * equals its own name, so renaming a constant's value changes which entry is looked up.
 */
namespace ElvoTor.Context
{
    /// <summary>
    /// Language keys of the visitor actions.
    /// </summary>
    public static class LanguageResources
    {
        /// <summary>
        /// Label_ keys are captions, Message_ keys are messages, and CLOSE_Visitor stands on its
        /// own.
        /// </summary>
        public const string CLOSE_Visitor = "CLOSE_Visitor";
        public const string Label_Active = "Label_Active";
        public const string Label_Inactive = "Label_Inactive";
        public const string Label_Person = "Label_Person";
        public const string Label_Status = "Label_Status";
        public const string Message_CouldNotCreateVisitor = "Message_CouldNotCreateVisitor";
        public const string Message_CouldNotDelete = "Message_CouldNotDelete";
        public const string Message_CouldNotUpdate = "Message_CouldNotUpdate";
        /// <summary>
        /// These Entity-named messages are generic, unlike the Visitor-named keys further down.
        /// </summary>
        public const string Message_DeleteEntityQuestion = "Message_DeleteEntityQuestion";
        public const string Message_EntityActivated = "Message_EntityActivated";
        public const string Message_EntityCreated = "Message_EntityCreated";
        public const string Message_EntityDeleted = "Message_EntityDeleted";
        public const string Message_EntityInactivated = "Message_EntityInactivated";
        public const string Message_VisitorInactive = "Message_VisitorInactive";
        public const string Message_VisitorsKeysInPossession = "Message_VisitorsKeysInPossession";
    }
}
