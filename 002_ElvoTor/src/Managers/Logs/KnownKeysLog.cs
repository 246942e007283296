namespace ElvoTor.Managers.Logs
{
    /// <summary>
    /// Process names written to the technical and business logs by the key group and key line
    /// actions.
    /// </summary>
    public static class KnownKeysLog
    {
        public const string CreateKeyLine = "Create key line";
        public const string DeleteKeyLine = "Delete key line";

        /// <summary>
        /// Context menus.
        /// </summary>
        public static class ContextMenu
        {
            public const string KeyGroupsContextMenu = "Key group context menu";
            public const string KeyLinesContextMenu = "Key line context menu";
        }

        /// <summary>
        /// Cards.
        /// </summary>
        public static class Cards
        {
            public const string KeyGroupCard = "Key group card";
            public const string KeyLineCard = "Key line card";
        }

        /// <summary>
        /// Method names of the business log messages.
        /// </summary>
        public static class BusinessLog
        {
            public const string CreateManuallyKeyMessage = "Create Manually Key";
            public const string DeleteManuallyKeyMessage = "Delete Manually Key";
        }
    }
}
