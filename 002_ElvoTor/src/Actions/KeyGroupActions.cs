/*
 * Opens the key-group context menu and card views, and works out which cylinders in a key group's
 * system the group can open, and on which side. GetCylinderAccesses loads the group's access
 * record and every cylinder of the same system. For each cylinder it reads the access entry at
 * that cylinder's AccessesIndex and asks LockchartAccessesUtils whether the entry opens it. Each
 * opening cylinder becomes a CylinderAccessItem with its side. Failures are shown to the user and
 * logged rather than rethrown.
 */
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Keys;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using ElvoTor.Context;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers;
using ElvoTor.Messages.KeyLines;
using DM=ElvoTor.DataModel;
using UIM=ElvoTor.UIModel;
using LBM=ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Types.Accesses;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Resources;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Key Group actions
    /// </summary>
    public class KeyGroupActions : ActionsBase, IKeyGroupActions
    {
        #region "Constructors region"

        /// <summary>
        /// Default constructor
        /// </summary>
        public KeyGroupActions()
        {

        }

        #endregion

        #region "Public methods region"

        /// <summary>
        /// Show context menu of key group card
        /// </summary>
        public void ShowContextMenu()
        {
            // The technical log entry is written before the dialog opens, so it is recorded even
            // if showing the view throws.
            LogManager.LogTechnical($"Process '{KnownKeysLog.ContextMenu.KeyGroupsContextMenu}"); 

            ViewManager.ShowViewDialog<ViewContextMenuKeyGroup>($"Key group context menu");
        }

        /// <summary>
        /// Show key group card
        /// </summary>
        public void ShowCard()
        {
            LogManager.LogTechnical($"Process '{KnownKeysLog.Cards.KeyGroupCard}"); 

            ViewManager.ShowViewDialog<ViewKeyGroupCard>($"Key group card");
        }
        #endregion

        /// <summary>
        /// Returns an empty collection when no cylinder is opened. Because the collection is
        /// created before the try, both exits return a list and never null.
        /// </summary>
        public ObservableCollection<CylinderAccessItem> GetCylinderAccesses(DM.KeyGroup keyGroup)
        {
            // These lookups run outside the try, so an exception raised while resolving them
            // escapes to the caller instead of producing the error dialog.
            ICylindersService mCylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            IAccessesService mAccessesService = ServiceLocator.Current.GetService<IAccessesService>();
            LockchartAccessesUtils mLockchartAccessesUtils = new LockchartAccessesUtils();
            ObservableCollection<CylinderAccessItem> cylinderAccesses = new ObservableCollection<CylinderAccessItem>();

            try
            {
                // The access record is keyed by system, key type KeyGroup and group ID. Its
                // entries are addressed by each cylinder's AccessesIndex.
                var accessInKeyGroup = mAccessesService.GetAccessesByID(keyGroup.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.KeyGroup, keyGroup.ID);
                var cylindersInSystem = mCylindersService.GetCylindersBySystem(keyGroup.IDSystem);

                int cylinderInSystemCount = cylindersInSystem.Count;

                for (int i = 0; i < cylinderInSystemCount; i++)
                {
                    var cylInSys = cylindersInSystem[i];
                    int cylAccessIndex = cylInSys.AccessesIndex;
  
                    // A cylinder whose slot in the group's access record is empty is skipped
                    // without asking whether the key can open it.
                    var accessInCyl = accessInKeyGroup.GetAccess(cylAccessIndex);

                    if (!accessInCyl.IsEmpty())
                    {
                        var canKeyOpenCylinder = mLockchartAccessesUtils.CanElectronicKeyOpenCylinder(cylInSys, accessInCyl);

                        CylinderSide cylinderSide;
                        // Yes maps to None, and Both, ASide and BSide map one to one. Every other
                        // result, including No, also gets None. For example, ASide yields an item
                        // marked ASide.
                        switch (canKeyOpenCylinder)
                        {
                            case CanKeyOpenCylinderType.Yes:
                                cylinderSide = CylinderSide.None;
                                break;
                            case CanKeyOpenCylinderType.Both:
                                cylinderSide = CylinderSide.Both;
                                break;
                            case CanKeyOpenCylinderType.ASide:
                                cylinderSide = CylinderSide.ASide;
                                break;
                            case CanKeyOpenCylinderType.BSide:
                                cylinderSide = CylinderSide.BSide;
                                break;
                            default: cylinderSide = CylinderSide.None; break; //No abre
                        }
                        // Yes and No both end up as None, so inclusion is decided on the original
                        // result rather than on the side.
                        if (canKeyOpenCylinder != CanKeyOpenCylinderType.No)
                        {
                            cylinderAccesses.Add(new CylinderAccessItem(cylInSys, cylinderSide));
                        }
                    }
                }

                return cylinderAccesses;
            }
            catch (Exception ex)
            {
                // On failure the returned list holds only the cylinders added before the
                // exception.
                MessageDialogManager.ShowError(LanguageManager[KnownLanguageResourcesIDs.KeyGroup_GetCylinderAccesses_Failed]);                
                LogManager.LogException(ex);
                return cylinderAccesses;
            }
        }
    }
}
