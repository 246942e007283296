/*
 * Records and removes audit events for cylinders, electronic keys, mechanical keys and key lines.
 * The per-element Generate methods unpack an element's system ID, ID, status and key holder, and
 * replace a missing C-key with ID 0. They then forward to one of three common builders, each of
 * which fills an event information object and hands it to the matching service for import
 * creation, status change or access change, resolved from the service locator. Delete methods call
 * those same services directly. Each service call is wrapped so that a failure is logged and,
 * unless the caller turns it off, shown as a localized error dialog instead of reaching the
 * caller.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Properties.Other;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Actions
{
    public class EventActions : ActionsBase, IEventActions
    {
        #region Constructor
        public EventActions()
        {
        }
        #endregion

        #region Methods for import creation events
        public void GenerateElectronicKeyImportCreationEvent(ElectronicKey electronicKey, DateTime importCreationDateTime, CKey cKey)
        {
            // cKey?.ID ?? 0 means an element imported or created without a C-key is recorded with
            // IDCKey 0; the status enum is narrowed to a byte for the event record.
            GenerateImportCreationEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID, importCreationDateTime, cKey?.ID ?? 0, (byte)electronicKey.Status);
        }

        public void GenerateMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey, DateTime importCreationDateTime, CKey cKey)
        {
            GenerateImportCreationEvent(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID, importCreationDateTime, cKey?.ID ?? 0, (byte)mechanicalKey.Status);
        }

        public void GenerateCylinderImportCreationEvent(Cylinder cylinder, DateTime importCreationDateTime, CKey cKey)
        {
            // Same mapping as for keys, with the element type set to Cylinder.
            GenerateImportCreationEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID, importCreationDateTime, cKey?.ID ?? 0, (byte)cylinder.Status);            
        }

        /// <summary>
        /// Removes the import-creation event identified by system, element type Cylinder and
        /// cylinder ID; an exception is logged and reported in a dialog, not rethrown.
        /// </summary>
        public void DeleteCylinderImportCreationEvent(Cylinder cylinder)
        {
            try
            {
                ServiceLocator.Current.GetService<IEventsImportCreationService>().DeleteEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
            }
        }

        public void DeleteMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey)
        {
            try
            {
                ServiceLocator.Current.GetService<IEventsImportCreationService>().DeleteEvent(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
            }
        }

        /// <summary>
        /// When showMessage is false, a failed delete is only logged and no dialog appears.
        /// </summary>
        public void DeleteElectroniKeyImportCreationEvent(ElectronicKey electronicKey, bool showMessage = true)
        {
            try
            {
                ServiceLocator.Current.GetService<IEventsImportCreationService>().
                    DeleteEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                if (showMessage)
                {
                    MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
                }
            }
        }
        
        /// <summary>
        /// A one-argument call such as DeleteElectroniKeyImportCreationEvent(key) binds to this
        /// overload, because C# prefers the candidate that needs no default arguments. This version
        /// also writes a technical log line first and always shows the error dialog on failure.
        /// </summary>
        public void DeleteElectroniKeyImportCreationEvent(ElectronicKey electronicKey)
        {
            try
            {
                LogManager.LogTechnical("Borrar el evento de creación del electronicKey. Desde ControllersActions");
                ServiceLocator.Current.GetService<IEventsImportCreationService>().
                    DeleteEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
            }

        }

        #endregion

        #region Methods for status change events
        /// <summary>
        /// The event time is taken from DateTime.Now when the call runs, and 0 is passed as the
        /// key-holder ID for cylinders.
        /// </summary>
        public void GenerateCylinderStatusChangeEvent(Cylinder cylinder, DateTime statusChangeDateTime, CKey cKey, string comments)
        {
            GenerateStatusChangeEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID, DateTime.Now, cKey?.ID ?? 0, (byte)cylinder.Status, 0, comments);
        }

        public void GenerateElectronicKeyStatusChangeEvent(ElectronicKey electronicKey, DateTime statusChangeDateTime, CKey cKey, string comments)
        {
            // Keys also pass their IDKeyHolder, so the status event records which key holder the
            // key belonged to at that moment.
            GenerateStatusChangeEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID, DateTime.Now, cKey?.ID ?? 0, (byte)electronicKey.Status, electronicKey.IDKeyHolder, comments);
        }

        public void GenerateMechanicalKeyStatusChangeEvent(MechanicalKey mechanicalKey, DateTime statusChangeDateTime, CKey cKey, string comments)
        {
            GenerateStatusChangeEvent(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID, DateTime.Now, cKey?.ID ?? 0, (byte)mechanicalKey.Status, mechanicalKey.IDKeyHolder, comments);
        }

        /// <summary>
        /// Uses DeleteEventsByElement, so every status-change event of this cylinder is removed,
        /// not a single one as in the import-creation deletes.
        /// </summary>
        public void DeleteCylinderStatusChanges(Cylinder cylinder)
        {
           
            try
            {
                ServiceLocator.Current.GetService<IEventsStatusChangeService>().
                    DeleteEventsByElement(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
            }
        }

        public void DeleteMechanicalKeyStatusChanges(MechanicalKey mechanicalKey)
        {
            try
            {
                ServiceLocator.Current.GetService<IEventsStatusChangeService>().
                    DeleteEventsByElement(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
            }
        }


        #endregion

        #region Methods for access change events

        /// <summary>
        /// The cylinder is the event's own element. elementTypeChanged and idElementChanged name
        /// the other element whose access changed, and cylinderSide gives the affected side of the
        /// cylinder; the time is DateTime.Now.
        /// </summary>
        public void GenerateCylinderAccessChangeEvent(Cylinder cylinder, LockchartAccessSide cylinderSide,
            DateTime statusChangeDateTime, CKey cKey, EventAccessChangedElementType elementTypeChanged, int idElementChanged, EventAccessChangeType changeType)
        {
            GenerateAccessChangeEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID, 
                DateTime.Now, cKey?.ID ?? 0, elementTypeChanged, idElementChanged, cylinderSide, changeType);
        }

        public void GenerateDynamicKeyAccessChangeEvent(ElectronicKey dynamicKey, DateTime statusChangeDateTime, CKey cKey, int idCylinderChanged, LockchartAccessSide cylinderSide, EventAccessChangeType changeType)
        {
            // For a dynamic key the changed element type is fixed to Cylinder, and
            // idCylinderChanged supplies that cylinder's ID.
            GenerateAccessChangeEvent(dynamicKey.IDSystem, EventElementType.ElectronicKey, dynamicKey.ID, 
                DateTime.Now, cKey?.ID ?? 0, EventAccessChangedElementType.Cylinder, idCylinderChanged, cylinderSide, changeType);
        }

        public void DeleteCylinderAccessChanges(Cylinder cylinder)
        {
            try
            {
                // Removes every access-change event recorded for this cylinder as the event's own
                // element.
                ServiceLocator.Current.GetService<IEventsAccessChangeService>().DeleteEventsByElement(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
            }

        }

        public void DeleteChangesInCylindersByKeyLines(KeyLine keyLine)
        {
           

            try
            {
                // The key line is identified only by its system ID and its own ID; the service
                // removes the related cylinder access-change entries.
                ServiceLocator.Current.GetService<IEventsAccessChangeService>().DeleteChangesInCylindersByKeyLines(keyLine.IDSystem, keyLine.ID);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageCannotCompleteOperationKey]);
            }
        }

        #endregion

        #region Common methods

        /// <summary>
        /// Shared builder for import-creation events. The element type and ID go through the
        /// constructor and the remaining fields through the object initializer, and the result is
        /// passed to the service's CreateEvent.
        /// </summary>
        public void GenerateImportCreationEvent(int idSystem, EventElementType elementType, int idElement, 
            DateTime importCreationDateTime, int idCKey, byte status)
        {
            try
            {
                IEventsImportCreationService eventsService = ServiceLocator.Current.GetService<IEventsImportCreationService>();

                EventImportCreationInformation eventImportCreationInformation = new EventImportCreationInformation(elementType, idElement)
                {
                    IDSystem = idSystem,
                    ImportCreationDateTime = importCreationDateTime,
                    IDCKey = idCKey,
                    ElementStatus = status
                };

                eventImportCreationInformation = eventsService.CreateEvent(eventImportCreationInformation);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                // Failures to create an event use ErrorMessageNotPossibleCreateEventKey, while
                // failures to delete use ErrorMessageCannotCompleteOperationKey.
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageNotPossibleCreateEventKey]);
            }
        }

        /// <summary>
        /// Follows the same pattern as GenerateImportCreationEvent and adds the key holder ID and
        /// free-text comments to the record.
        /// </summary>
        public void GenerateStatusChangeEvent(int idSystem, EventElementType elementType, int idElement, 
            DateTime statusChangeDateTime, int idCKey, byte status, int idKeyHolder, string comments)
        {
            try
            {
                IEventsStatusChangeService eventsService = ServiceLocator.Current.GetService<IEventsStatusChangeService>();

                EventStatusChangeInformation eventStatusChangeInformation = new EventStatusChangeInformation(elementType, idElement)
                {
                    IDSystem = idSystem,
                    StatusChangeDateTime = statusChangeDateTime,
                    IDCKey = idCKey,
                    ElementStatus = status,
                    IDKeyHolder = idKeyHolder,
                    Comments = comments
                };

                eventStatusChangeInformation = eventsService.CreateEvent(eventStatusChangeInformation);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageNotPossibleCreateEventKey]);
            }
        }


        /// <summary>
        /// Builds an access-change record that links the element to the changed element, the
        /// lockchart side and the kind of change, then hands it to the access-change service.
        /// </summary>
        public void GenerateAccessChangeEvent(int idSystem, EventElementType elementType, int idElement,
            DateTime accessChangeDateTime, int idCKey, EventAccessChangedElementType elementTypeChanged, int idElementChanged, LockchartAccessSide changedSide, EventAccessChangeType changeType)
        {
          

            try
            {
                IEventsAccessChangeService eventsService = ServiceLocator.Current.GetService<IEventsAccessChangeService>();

                EventAccessChangeInformation eventAccessChangeInformation = new EventAccessChangeInformation(elementType, idElement)
                {
                    IDSystem = idSystem,
                    AccessChangeDateTime = accessChangeDateTime,
                    IDCKey = idCKey,
                    ElementChangedType = elementTypeChanged,
                    IDElementChanged = idElementChanged,
                    ChangedSide = changedSide,
                    ChangeType = changeType
                };

                eventAccessChangeInformation = eventsService.CreateEvent(eventAccessChangeInformation);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[CoreResourceKeys.ErrorMessageNotPossibleCreateEventKey]);
            }
        }

        #endregion
    }
}
