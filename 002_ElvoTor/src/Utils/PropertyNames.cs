/*
 * Holds property names as text for code that raises or matches property change notifications, with
 * the class shown in each constant's name. The value is only the property part, so a value such as
 * IDCKey repeats across classes.
 */
namespace ElvoTor.Utils
{
    /// <summary>
    /// Names of the data model's properties, as their change notifications announce them:
    /// Class_Property holds "Property".
    /// </summary>
    public static class PropertyNames
    {
        /// <summary>
        /// A value must equal the property's real name: notifications are matched by string, so a
        /// property renamed without its constant here is no longer matched.
        /// </summary>
        public const string CylinderFirmwareUpgradeSessionItem_ActiveFirmware = "ActiveFirmware";
        public const string CylinderFirmwareUpgradeSessionItem_Command = "Command";
        public const string CylinderFirmwareUpgradeSessionItem_CommandResult = "CommandResult";
        public const string CylinderFirmwareUpgradeSessionItem_Cylinder = "Cylinder";
        public const string CylinderFirmwareUpgradeSessionItem_FirmwareVersion = "FirmwareVersion";
        public const string CylinderFirmwareUpgradeSessionItem_IDCylinder = "IDCylinder";
        public const string CylinderFirmwareUpgradeSessionItem_IDSession = "IDSession";
        public const string CylinderFirmwareUpgradeSessionItem_Side = "Side";
        public const string CylinderFirmwareUpgradeSession_CKey = "CKey";
        public const string CylinderFirmwareUpgradeSession_IDCKey = "IDCKey";
        public const string CylinderFirmwareUpgradeSession_SessionDateTime = "SessionDateTime";
        public const string EventImportCreationInformation_ElementStatus = "ElementStatus";
        public const string EventImportCreationInformation_IDCKey = "IDCKey";
        public const string EventImportCreationInformation_IDEvent = "IDEvent";
        public const string EventImportCreationInformation_ImportCreationDateTime = "ImportCreationDateTime";
    }
}
