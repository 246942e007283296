namespace ElvoTor.Managers.Files.XML.Resources
{
    /// <summary>
    /// Fixed texts of the XML file format.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Name of the key cutting that the file holds for its cylinders.
        /// </summary>
        public static string XML_Common_CName
        {
            get { return "C"; }
        }

        /// <summary>
        /// ID of the key cutting, and part of the ID of the key groups, that the file holds for its cylinders.
        /// </summary>
        public static string XML_Common_CylinderSystemCode
        {
            get { return "CylinderSystemCode"; }
        }

        /// <summary>
        /// Part of the ID of the key groups that the file holds for its CLIQ cylinders.
        /// </summary>
        public static string XML_Common_CCylinderSystemCode
        {
            get { return "CCylinderSystemCode"; }
        }

        public static string XML_Adapter_Field_KeyCuttingReference
        {
            get { return "Key cutting reference"; }
        }

        public static string XML_Adapter_Field_DeviceType
        {
            get { return "Device type"; }
        }
    }
}
