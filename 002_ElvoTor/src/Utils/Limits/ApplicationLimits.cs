namespace ElvoTor.Utils.Limits
{
    using ElvoTor.DataModel.SubModel.Schedules;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// The limits of what the program holds.
    /// </summary>
    public class ApplicationLimits
    {
        #region Fields
        private static readonly ApplicationLimits _current = new ApplicationLimits();
        #endregion

        #region Properties
        /// <summary>
        /// Returns the limits of the program.
        /// </summary>
        public static ApplicationLimits Current => _current;

        /// <summary>
        /// Returns the number of systems the database holds at most.
        /// </summary>
        public int MaxNumberOfSystemsInDB => 100;

        /// <summary>
        /// Returns the number of cylinders a system holds at most.
        /// </summary>
        public int MaxNumberOfCylindersInSystem => ushort.MaxValue;

        /// <summary>
        /// Returns the number of mechanical keys a system holds at most.
        /// </summary>
        public int MaxNumberOfMechanicalKeysInSystem => ushort.MaxValue;

        /// <summary>
        /// Returns the number of slots of an advanced key schedule at most: a key numbers them
        /// with one byte, from 1.
        /// </summary>
        public int MaxNumberOfKeyAdvancedScheduleSlots => byte.MaxValue;
        #endregion

        #region Methods
        /// <summary>
        /// Whether the system has room for the given number of new cylinders.
        /// </summary>
        public bool CanCreateAmmountOfCylinders(int idSystem, int amount)
        {
            return ServiceLocator.Current.GetService<ICylindersService>().CountCylinders(idSystem) + amount <= MaxNumberOfCylindersInSystem;
        }

        /// <summary>
        /// Whether the system has room for the given number of new mechanical keys.
        /// </summary>
        public bool CanCreateAmmountOfMechanicalKeys(int idSystem, int amount)
        {
            return ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysBySystem(idSystem).Count + amount <= MaxNumberOfMechanicalKeysInSystem;
        }

        /// <summary>
        /// Whether one more slot may be added to the advanced schedule.
        /// </summary>
        public bool CanCreateKeyAdvancedScheduleSlot(KeyAdvancedSchedule keyAdvancedSchedule)
        {
            return keyAdvancedSchedule.Slots.Count < MaxNumberOfKeyAdvancedScheduleSlots;
        }
        #endregion
    }
}
