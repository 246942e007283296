/*
 * Holds fixed English texts for technical log entries about the cylinder list: loading data,
 * opening and closing nodes and cylinder groups, and saving or deleting cylinders. The texts are
 * plain constants and are not looked up per language.
 */
namespace ElvoTor.Resources.Languages
{
    /// <summary>
    /// Texts of the cylinder list's technical log entries.
    /// </summary>
    public static class LanguageResourcesXLIFF
    {
        public const string Close_Cylinder_Group = "Close cylinder group";
        public const string Close_Node = "Close node";
        public const string Close_Node_Filter_Mode = "Close node in filter mode";
        public const string Close_Node_Normal_Mode = "Close node in normal mode";
        public const string Create_Cylinder_Group = "Create cylinder group";
        public const string Cylinder_Group_Node_State = "Cylinder group node state";
        /// <summary>
        /// Ends in a colon and a space, so the data mode can be appended right after it.
        /// </summary>
        public const string Cylinder_List_Data_Mode = "Cylinder list data mode: ";
        public const string Cylinder_List_Reset = "Cylinder list reset";
        /// <summary>
        /// Ends in a space so the system can be appended after it, as in "Load cylinders for system
        /// 4".
        /// </summary>
        public const string Cylinder_Load_For_System = "Load cylinders for system ";
        public const string Data_Load_Finish = "Data load finished";
        public const string Data_Load_Process = "Data load in process";
        public const string Data_Load_Start = "Data load started";
        public const string Delete_Cylinder = "Delete cylinder";
        public const string Delete_Cylinder_Group = "Delete cylinder group";
        /// <summary>
        /// Ends in a colon and a space for the count to follow, as in "Cylinders loaded in the
        /// cylinder list: 120".
        /// </summary>
        public const string Load_Data_Cylinder_List_Total = "Cylinders loaded in the cylinder list: ";
        public const string Open_Cylinder_Group = "Open cylinder group";
        public const string Open_Node = "Open node";
        public const string Open_Node_Filter_Mode = "Open node in filter mode";
        public const string Open_Node_Normal_Mode = "Open node in normal mode";
        public const string Open_Node_With_Cylinders = "Open node with cylinders";
        public const string Opened_Cylinder_Group = "Opened cylinder group";
        public const string Save_Cylinder = "Save cylinder";
        public const string Save_Multiples_Cylinders = "Save multiple cylinders";
        public const string Update_Cylinder_Flow = "Update cylinder flow";
    }
}
