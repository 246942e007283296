namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// The stored procedure names, one property per schema
    /// </summary>
    public static class StoredProcedureNames
    {
        public static AccessesStoredProcedureNames Accesses { get; } = new AccessesStoredProcedureNames("[accesses].");
        public static BackwardsStorageStoredProcedureNames BackwardsStorage { get; } = new BackwardsStorageStoredProcedureNames("[backwardsStorage].");
        public static ColumnsStoredProcedureNames Columns { get; } = new ColumnsStoredProcedureNames("[columns].");
        public static ConfigurationStoredProcedureNames Configuration { get; } = new ConfigurationStoredProcedureNames("[configuration].");
        public static ControllersStoredProcedureNames Controllers { get; } = new ControllersStoredProcedureNames("[controllers].");
        public static CountersStoredProcedureNames Counters { get; } = new CountersStoredProcedureNames("[counters].");
        public static CylinderGroupsStoredProcedureNames CylinderGroups { get; } = new CylinderGroupsStoredProcedureNames("[cylinderGroups].");
        public static CylindersStoredProcedureNames Cylinders { get; } = new CylindersStoredProcedureNames("[cylinders].");
        public static ElectronicKeysStoredProcedureNames ElectronicKeys { get; } = new ElectronicKeysStoredProcedureNames("[electronicKeys].");
        public static KeyGroupsStoredProcedureNames KeyGroups { get; } = new KeyGroupsStoredProcedureNames("[keyGroups].");
        public static KeyLinesStoredProcedureNames KeyLines { get; } = new KeyLinesStoredProcedureNames("[keyLines].");
        public static MechanicalKeysStoredProcedureNames MechanicalKeys { get; } = new MechanicalKeysStoredProcedureNames("[mechanicalKeys].");
        public static UsersStoredProcedureNames Users { get; } = new UsersStoredProcedureNames("[users].");
    }
}
