/*
 * Fixed messages for the technical log of the columns service. They cover its setup, the cache
 * lookup and storage of a user's columns per section, the columns left for the user to add, single
 * column lookups, defaults and updates.
 */
namespace ElvoTor.Enumerations
{
    /// <summary>
    /// Texts of the technical log.
    /// </summary>
    public static class StringHelper
    {
        public const string COLUMNSSERVICE_INITIALIZING = "ColumnsService: initializing the available columns";
        public const string COLUMNSSERVICE_INITIALIZED = "ColumnsService: available columns initialized";
        /// <summary>
        /// These are fragments meant to be joined: this text ends in a space and the next two start
        /// with a comma. With section 3, system 1 and user 7, the joined text reads "...of section
        /// 3, system 1, user 7".
        /// </summary>
        public const string COLUMNSSERVICE_GETCOLUMNSBYUSER = "ColumnsService: getting the columns of section ";
        public const string COLUMNSSERVICE_IDSYSTEM = ", system ";
        public const string COLUMNSSERVICE_IDUSER = ", user ";
        public const string COLUMNSSERVICE_OBTAINED = "ColumnsService: columns obtained from the cache";
        public const string COLUMNSSERVICE_NOTEXIST = "ColumnsService: the columns are not in the cache";
        public const string COLUMNSSERVICE_SETTING = "ColumnsService: caching the columns";
        public const string COLUMNSSERVICE_GETAVAILABLECOLUMNSBYUSER = "ColumnsService: getting the columns the user has not chosen";
        public const string COLUMNSSERVICE_GENERATINGAVAILABLE = "ColumnsService: leaving out the columns the user has chosen";
        public const string COLUMNSSERVICE_GETFIELDINFORMATION = "ColumnsService: getting the information of a column";
        public const string COLUMNSSERVICE_UNABLETOGET = "ColumnsService: the column is not in the section";
        public const string COLUMNSSERVICE_GETTINGDEFAULT = "ColumnsService: getting the default columns of section ";
        public const string COLUMNSSERVICE_UPDATING = "ColumnsService: updating the columns";
        public const string COLUMNSSERVICE_COMPLETED = "ColumnsService: columns updated";
    }
}
