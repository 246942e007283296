using ElvoTor.Utils.Base;
using ElvoTor.Messages.Configuration;
using ElvoTor.Managers.Messages.Interfaces;
using System;
using System.Linq;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.DataModel.Validators;
using System.ComponentModel;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.SubModel.Configuration.Sub
{
    /// <summary>
    /// Represents a day when the reminder for doing his backuped will be presented to the using at a given date/time.
    /// </summary>
    public class ConfigurationBackupReminderDay : PropertyChangedNotifier, IDataErrorInfo
    {
        /// <summary>
        /// Backing fields let the setters skip work and notifications when the value has not
        /// changed.
        /// </summary>
        private bool _Enabled;
        private DateTime? _FromTime;
        /// <summary>
        /// Static and resolved lazily, so every reminder day shares one message manager.
        /// </summary>
        private static IMessageManager _MessageManager;

        /// <summary>
        /// A new day starts disabled with no time, which passes validation because FromTime is only
        /// checked while enabled.
        /// </summary>
        public ConfigurationBackupReminderDay()
        {
            Enabled = false;
            FromTime = null;
        }

        /// <summary>
        /// Returns the MessageManager (DI)
        /// </summary>
        private static IMessageManager MessageManager
        {
            get
            {
                // Resolved on first use rather than in the constructor, so the service locator
                // must be ready before the first change.
                if (_MessageManager == null)
                    _MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
                return _MessageManager;
            }
        }

        /// <summary>
        /// Returns or sets if the backup reminder for this day has been enabled.
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set
            { 
                // Returning early avoids a redundant change message and notifications when the
                // same value is set again.
                if (_Enabled == value)
                    return;

                _Enabled = value;
                // Both properties are re-notified inside ValidationsIgnorer, so the enabled state
                // can flip without raising validation errors while the bindings refresh.
                using (new ValidationsIgnorer())
                {
                    Changed(nameof(FromTime));
                    Changed(nameof(Enabled));
                }

                // The change message is sent after the notifications have been raised.
                MessageManager.Process(new ConfigurationBackupReminderDayChangedMessage());
            }
        }

        /// <summary>
        /// Returns or sets the date/time from where the backup reminder should be presented to the user.
        /// </summary>
        public DateTime? FromTime
        {
            get { return _FromTime; }
            set
            {
                // Nullable comparison: setting null over null, or an equal time, does nothing.
                if (_FromTime == value)
                    return;

                _FromTime = value;

                // Enabled is notified as well because the error display depends on both properties
                // together.
                Changed(nameof(FromTime));
                Changed(nameof(Enabled));

                MessageManager.Process(new ConfigurationBackupReminderDayChangedMessage());
            }
        }

        /// <summary>
        /// Validates the day
        /// </summary>
        /// <returns>Returns the result of the validation.</returns>
        public CustomValidationResult ValidateDay()
        {
            // Notifications are raised without an ignorer, so bound views re-query their errors
            // and show the current state.
            Changed(nameof(FromTime));
            Changed(nameof(Enabled));
            return Validate(nameof(FromTime));
        }

        /// <summary>
        /// Validates the instance.
        /// </summary>
        /// <param name="columnName">Column to be validated.</param>
        /// <returns>Returns the result of the validation.</returns>
        protected CustomValidationResult Validate(string columnName)
        {
            // Validate FromTime
            switch (columnName)
            {
                // The time rule applies only while the day is enabled, so a disabled day with no
                // time is valid.
                case nameof(FromTime):
                    if (Enabled)
                        return new BackupReminderValidator().ValidateFromTime(FromTime);
                    return new CustomValidationResult();
            }
            // Properties without validation
            return new CustomValidationResult();
        }

        /// <summary>
        /// This method is an interface implementation for <see cref="IDataErrorInfo"/>.
        /// For this, see <see cref="IDataErrorInfo"/>.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var validationResult = Validate(columnName);
                // IDataErrorInfo treats null as no error, so only a failed result returns a
                // message.
                if (!validationResult.Validated)
                    return validationResult.ValidationErrorMessage;

                return null;
            }
        }

        /// <summary>
        /// This method is an interface implementation for <see cref="IDataErrorInfo"/>.
        /// For this, see <see cref="IDataErrorInfo"/>.
        /// </summary>
        public string Error
        {
            // Object-level errors are never reported; errors are only given per column.
            get { return null; }
        }
    }
}
