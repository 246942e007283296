/*
 * Builds one report row for a controller job. The constructor finds the electronic key from the
 * current system's ID and the job's GR and UID values, then finds the key holder from the key's
 * IDKeyHolder. It turns the key, the holder, the execution time and the job type into display
 * strings. Every field starts as an empty string, and each setter skips the write when the value
 * is unchanged, so once built the object simply holds text.
 */
using System;

using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Persons;
using ElvoTor.Conversions;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.DateAndTime;

namespace ElvoTor.Managers.Reports.DataModel.Jobs
{
    public class ReceiveControllerTasksResultListReportItem
    {
        #region Constructors
        
        public ReceiveControllerTasksResultListReportItem(ControllerJob job)
        {
            var iElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            var iPersonsService = ServiceLocator.Current.GetService<IPersonsService>();
            
            // The key found here supplies the name, the marking and the holder ID used in the next
            // lookup.
            var electronicKey = iElectronicKeysService.GetElectronicKeyByCLIQOIdentity(
                            ProgramContext.Current.System.CurrentSystem.ID, 
                            job.GR, 
                            job.UID);
            
            Person keyHolder = iPersonsService.GetPersonByID(
                ProgramContext.Current.System.CurrentSystem.ID,
                electronicKey.IDKeyHolder);
            
            var personUtils = new PersonUtils();
            
            KeyName = electronicKey.Name;
            KeyMarking = electronicKey.Marking;
            KeyHolderFullName = personUtils.GetPersonCompleteName(keyHolder);
            
            // The converter is called with the value and nulls for the other three arguments. Its
            // result is cast to string, so a result of any other type throws InvalidCastException.
            DateOfExecution = (string) ((new DateTimeToStringConverter()).Convert(job.ExecutedDateTime, null, null, null));
            // JobConversions turns the job type into its display text.
            JobType = JobConversions.JobTypeToString(job.JobType);
                       
            // The result is always the localized success text, whatever the job holds. It is
            // looked up in the language manager once, at construction.
            Result = ServiceLocator.Current.GetService<ILanguageManager>()["str_data_transfer_was_executed_successfully"];
            
        }
        
        #endregion

        /// <summary>
        /// Starts empty, so a row read before assignment shows an empty string rather than null.
        /// </summary>
        private string _keyName = "";
        public string KeyName 
        { 
            get 
            {
                return _keyName;
            }
            set 
            {
                // Strings compare by value, so setting the same name again returns before the
                // field is written; a null value is stored and then read back as null.
                if (_keyName == value)
                {
                    return;
                }

                _keyName = value;
            }
        }
        
        private string _keyMarking = "";
        public string KeyMarking 
        { 
            get 
            {
                return _keyMarking;
            }
            set 
            {
                if (_keyMarking == value)
                {
                    return;
                }

                _keyMarking = value;
            }
        }
        
        /// <summary>
        /// Holds the name that PersonUtils built from the holder record.
        /// </summary>
        private string _keyHolderFullName = "";
        public string KeyHolderFullName 
        { 
            get 
            {
                return _keyHolderFullName;
            }
            set 
            {
                if (_keyHolderFullName == value)
                {
                    return;
                }

                _keyHolderFullName = value;
            }
        }

        /// <summary>
        /// Holds the converter's formatted text rather than a DateTime, so ordering rows by this
        /// property compares text, not times.
        /// </summary>
        private string _dateOfExecution = "";
        public string DateOfExecution 
        { 
            get 
            {
                return _dateOfExecution;
            }
            set 
            {
                if (_dateOfExecution == value)
                {
                    return;
                }

                _dateOfExecution = value;
            }
        }

        /// <summary>
        /// Display text produced by JobConversions, not the raw job type.
        /// </summary>
        private string _jobType = "";
        public string JobType 
        { 
            get 
            {
                return _jobType;
            }
            set 
            {
                if (_jobType == value)
                {
                    return;
                }

                _jobType = value;
            }
        }
        
        /// <summary>
        /// Set to the success text by the constructor; a caller can still overwrite it afterwards.
        /// </summary>
        private string _result = "";
        public string Result 
        { 
            get 
            {
                return _result;
            }
            set 
            {
                if (_result == value)
                {
                    return;
                }

                _result = value;
            }
        }
    }
}
