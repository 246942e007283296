/*
 * Base for data entities, combining property-change notification, a disposal hook and per-column
 * error reporting through IDataErrorInfo. Subclasses override Validate and Dispose to supply their
 * own behaviour.
 */
using System;
using System.ComponentModel;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.Utils.Base;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Base
{
    public class Entity : PropertyChangedNotifier, IEntity, IDisposable, IDataErrorInfo
    {
        public Entity()
        { }

        #region IDisposable Implementation
        public virtual void Dispose() {  }
        #endregion

        #region Data Errors
        /// <summary>
        /// The indexer calls this on every lookup, so its results are never cached.
        /// </summary>
        protected virtual CustomValidationResult Validate(string columnName)
        {
            return new CustomValidationResult();
        }

        public string this[string columnName]
        {
            get
            {
                var validationResult = Validate(columnName);
                // Null tells binding the column is valid; otherwise the message is shown.
                return validationResult.Validated ? null : validationResult.ValidationErrorMessage;
            }
        }

        public string Error
        {
            // No object-level error is ever reported.
            get { return null; }
        }

        #endregion
    }
}
