/*
 * Picks a row style from the application resources for each item a grid shows. It tests the item's
 * runtime type in a fixed order, then looks at the item's kind, status or surrounding grid.
 * Cylinder list rows also depend on the signed-in CKey: GetLockchartAccessSide maps the cylinder's
 * type to the side or sides to check, and HasAccess looks up that CKey's access on a side, so a
 * row can be marked prohibited. Key list rows change style when the nearest CustomRadGridView
 * above the row has a lockchart fragment view model as its DataContext. Items that match no test
 * get NormalRow.
 */
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using System.Windows;
using System.Windows.Controls;

namespace ElvoTor.StyleSelectors
{
    /// <summary>
    /// Holds no fields, so each call works out the style again from the item, the container and the
    /// current authentication state.
    /// </summary>
    public class RowStyleSelector : StyleSelector
    {
        public RowStyleSelector()
        {
        }

        /// <summary>
        /// Type tests run from top to bottom and the first branch that matches returns. Reordering
        /// them therefore changes which style wins for an item that passes more than one test.
        /// Every style comes from Application.Current.FindResource, which throws when the key is
        /// not defined, so each name used here must exist in the application's resources.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is DataModel.CKey)
            {
                // Replacement CKeys get their own row style; every other CKey type shares
                // NormalRow.
                if (((DataModel.CKey)item).Type == CKeyType.Replacement)
                    return (Style)Application.Current.FindResource("ReplacementCKeyRow");
                else
                    return (Style)Application.Current.FindResource("NormalRow");
            }

            if (item is DataModel.SystemData)
            {
                return (Style)Application.Current.FindResource("SuccessRow");
            }

            if (item is DataModel.User)
            {
                return (Style)Application.Current.FindResource("InfoRow");
            }

            if (item is DataModel.Person)
            {
                // Visitors are styled apart from every other person type.
                if (((DataModel.Person)item).Type == DataModel.SubModel.Person.PersonType.Visitor)
                    return (Style)Application.Current.FindResource("VisitorRow");
                else
                    return (Style)Application.Current.FindResource("PersonRow");
            }

            if (item is UIModel.CylinderAccesses.CylinderAccessItem)
            {
                return (Style)Application.Current.FindResource("NormalRow");
            }

            if (item is UIModel.Cylinders.CylinderInCylinderGroupItem)
            {
                var cylinderInCylinderGroupItem = (UIModel.Cylinders.CylinderInCylinderGroupItem)item;

                // Broken and lost cylinders share one style; any other status is shown as normal.
                if (cylinderInCylinderGroupItem.Status == CylinderStatus.Broken || cylinderInCylinderGroupItem.Status == CylinderStatus.Lost)
                {
                    return (Style)Application.Current.FindResource("BrokenRow");
                }
                else
                {
                    return (Style)Application.Current.FindResource("NormalRow");
                }
            }

            // Cylinder list rows branch on the adapter's ID.ItemType: single cylinders, grouped
            // cylinders and group headers each get their own family of styles.
            if (item is DataModel.Lists.CylinderList.CylinderListItemAdapter)
            {
                var cylinderListItem = (DataModel.Lists.CylinderList.CylinderListItemAdapter)item;

                // For a plain cylinder, a broken or lost status is checked before any access
                // check, so such a cylinder is shown as broken and never as prohibited.
                if (cylinderListItem.ID.ItemType == DataModel.Lists.CylinderList.CylinderListItemType.Cylinder)
                {
                    if (cylinderListItem.Status == CylinderStatus.Broken || cylinderListItem.Status == CylinderStatus.Lost)
                    {
                        return (Style)Application.Current.FindResource("BrokenRow");
                    }
                    else
                    {
                        // Without an authenticated CKey there is nothing to check access against,
                        // so the row falls through to NormalRow.
                        if (Context.ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                        {
                            // Example: a cylinder of type EM or E_ maps to side A. If the CKey is
                            // not a master key and its access for this cylinder's AccessesIndex on
                            // side A is CKeyOFF, the row becomes ProhibitedRow1.
                            if (GetLockchartAccessSide((DataModel.Lists.CylinderList.CylinderListItemAdapter)item) == Types.Lockchart.LockchartAccessSide.A)
                            {
                                if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.A))
                                {
                                    return (Style)Application.Current.FindResource("ProhibitedRow1");
                                }
                            }

                            // Types ME and _E map to side B and are checked the same way, against
                            // side B only.
                            if (GetLockchartAccessSide((DataModel.Lists.CylinderList.CylinderListItemAdapter)item) == Types.Lockchart.LockchartAccessSide.B)
                            {
                                if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.B))
                                {
                                    return (Style)Application.Current.FindResource("ProhibitedRow1");
                                }
                            }

                            // For MM or EE cylinders the row is prohibited only when both sides
                            // are off, so A off with B on still gives NormalRow. A side of None
                            // matches none of the three checks and ends at NormalRow.
                            if (GetLockchartAccessSide((DataModel.Lists.CylinderList.CylinderListItemAdapter)item) == Types.Lockchart.LockchartAccessSide.Both)
                            {
                                if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.A))
                                {
                                    if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.B))
                                    {
                                        return (Style)Application.Current.FindResource("ProhibitedRow1");
                                    }
                                }
                            }
                        }

                        // Reached when the CKey has access on at least one checked side, or when
                        // no CKey is signed in.
                        return (Style)Application.Current.FindResource("NormalRow");
                    }
                }
                else if (cylinderListItem.ID.ItemType == DataModel.Lists.CylinderList.CylinderListItemType.CylinderGrouped)
                {
                    if (cylinderListItem.Status == CylinderStatus.Broken || cylinderListItem.Status == CylinderStatus.Lost)
                    {
                        return (Style)Application.Current.FindResource("BrokenGroupedRow");
                    }
                    else
                    {
                        if (Context.ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                        {
                            if (GetLockchartAccessSide((DataModel.Lists.CylinderList.CylinderListItemAdapter)item) == Types.Lockchart.LockchartAccessSide.A)
                            {
                                if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.A))
                                {
                                    return (Style)Application.Current.FindResource("ProhibitedGroupedRow");
                                }
                            }

                            if (GetLockchartAccessSide((DataModel.Lists.CylinderList.CylinderListItemAdapter)item) == Types.Lockchart.LockchartAccessSide.B)
                            {
                                if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.B))
                                {
                                    return (Style)Application.Current.FindResource("ProhibitedGroupedRow");
                                }
                            }

                            if (GetLockchartAccessSide((DataModel.Lists.CylinderList.CylinderListItemAdapter)item) == Types.Lockchart.LockchartAccessSide.Both)
                            {
                                if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.A))
                                {
                                    if (!HasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (DataModel.Lists.CylinderList.CylinderListItemAdapter)item, Types.Lockchart.LockchartAccessSide.B))
                                    {
                                        return (Style)Application.Current.FindResource("ProhibitedGroupedRow");
                                    }
                                }
                            }
                        }

                        return (Style)Application.Current.FindResource("NormalGroupedRow");
                    }
                }
                else if (cylinderListItem.ID.ItemType == DataModel.Lists.CylinderList.CylinderListItemType.CylinderGroup)
                {
                    return (Style)Application.Current.FindResource("BoldRow");
                }
                else
                {
                    // Any other cylinder list item kind gets null, so this selector sets no style
                    // for it.
                    return null;
                }
            }

            if (item is DataModel.Lists.KeyList.KeyListItemAdapter)
            {
                var keyListItem = (DataModel.Lists.KeyList.KeyListItemAdapter)item;

                // In the key list, the KeyLine row uses the add style.
                if (keyListItem.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.KeyLine)
                {
                    return (Style)Application.Current.FindResource("AddRow");
                }
                else if (keyListItem.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                {
                    // Lost or broken mechanical keys show as prohibited inside a lockchart grid
                    // and as broken anywhere else.
                    if (keyListItem.Status == Types.Keys.KeyStatus.Lost || keyListItem.Status == Types.Keys.KeyStatus.Broken)
                    {
                        // The nearest CustomRadGridView above the row container decides the
                        // context. If none is found, or its DataContext is not the lockchart
                        // fragment, the style for outside the lockchart is used.
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart)
                                return (Style)Application.Current.FindResource("ProhibitedRow");
                        }

                        return (Style)Application.Current.FindResource("BrokenRow");
                    }
                    else
                    {
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart)
                                return (Style)Application.Current.FindResource("InfoRow1");
                        }

                        return (Style)Application.Current.FindResource("NormalRow1");
                    }
                }
                else if (keyListItem.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.KeyGroup)
                {
                    if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                    {
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart)
                            return (Style)Application.Current.FindResource("BoldInfoRow1");
                    }

                    return (Style)Application.Current.FindResource("BoldNormalRow1");
                }
                else if (keyListItem.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.ElectronicKey)
                {
                    // Electronic keys handle lost or broken status the same way as mechanical
                    // keys. Working ones use the ordered-row styles instead of the info and normal
                    // ones.
                    if (keyListItem.Status == Types.Keys.KeyStatus.Lost || keyListItem.Status == Types.Keys.KeyStatus.Broken)
                    {
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart)
                                return (Style)Application.Current.FindResource("ProhibitedRow");
                        }

                        return (Style)Application.Current.FindResource("BrokenRow");
                    }
                    else
                    {
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart)
                                return (Style)Application.Current.FindResource("AssOrderedRow");
                        }

                        return (Style)Application.Current.FindResource("FreeOrderedRow");
                    }
                }
                else
                {
                    // Any other key list item kind gets null, so no style is set from here.
                    return null;
                }
            }

            if (item is DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemAdapter)
            {
                var keysInPossessionListItem = (DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemAdapter)item;

                // Keys in possession are styled by key kind alone, with the same styles used for
                // plain MechanicalKey and ElectronicKey items further down.
                if (keysInPossessionListItem.ID.ItemType == DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.ElectronicKey)
                {
                    return (Style)Application.Current.FindResource("FreeOrderedRow");
                }
                else if (keysInPossessionListItem.ID.ItemType == DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.MechanicalKey)
                {
                    return (Style)Application.Current.FindResource("InfoRow1");
                }
                else
                {
                    // Unlike the cylinder and key list adapters, an unrecognised kind here gets
                    // NormalRow and not null.
                    return (Style)Application.Current.FindResource("NormalRow");
                }
            }

            // Plain key objects use InfoRow1 for mechanical keys and FreeOrderedRow for electronic
            // ones, matching the keys-in-possession rows.
            if (item is DataModel.MechanicalKey)
            {
                return (Style)Application.Current.FindResource("InfoRow1");
            }

            if (item is DataModel.ElectronicKey)
            {
                return (Style)Application.Current.FindResource("FreeOrderedRow");
            }

            if (item is DataModel.Cylinder)
            {
                return (Style)Application.Current.FindResource("NormalRow");
            }

            if (item is DataModel.CylinderGroup)
            {
                return (Style)Application.Current.FindResource("BoldRow");
            }

            if (item is DataModel.HandOutInTextTemplate)
            {
                return (Style)Application.Current.FindResource("LogRow");
            }

            // Jobs and cylinders affected by a lost key share one row style.
            if (item is DataModel.Job)
            {
                return (Style)Application.Current.FindResource("DataGridRow400");
            }

            if (item is DataModel.SubModel.Cylinders.KeyLostAffectedCylinderItem)
            {
                return (Style)Application.Current.FindResource("DataGridRow400");
            }

            if (item is UIModel.KeyPersonAccesses.KeyPersonAccessItem)
            {
                var keyPersonAccessItemItem = (UIModel.KeyPersonAccesses.KeyPersonAccessItem)item;

                // Uses the key list's item-type enum, with the same mapping as the
                // keys-in-possession rows and NormalRow for any other kind.
                if (keyPersonAccessItemItem.ItemType == DataModel.Lists.KeyList.KeyListItemType.ElectronicKey)
                {
                    return (Style)Application.Current.FindResource("FreeOrderedRow");
                }
                else if (keyPersonAccessItemItem.ItemType == DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                {
                    return (Style)Application.Current.FindResource("InfoRow1");
                }
                else
                {
                    return (Style)Application.Current.FindResource("NormalRow");
                }
            }

            if (item is DataModel.Lists.RemoteList.RemoteListItemAdapter)
            {
                // RemotePD rows get one success style; every other remote item type gets the
                // second.
                if (((DataModel.Lists.RemoteList.RemoteListItemAdapter)item).ID.ItemType == DataModel.Lists.RemoteList.RemoteListItemType.RemotePD)
                    return (Style)Application.Current.FindResource("SuccessRow1");
                else
                    return (Style)Application.Current.FindResource("Success2Row");
            }

            if (item is DataModel.HandOut)
            {
                return (Style)Application.Current.FindResource("HandedOutKeyRow");
            }

            // Fallback for any item no test above matched, including a null item, since a null
            // fails every type test.
            return (Style)Application.Current.FindResource("NormalRow");
        }

        /// <summary>
        /// Master CKeys pass on every cylinder and side. For any other CKey, only an access value
        /// of CKeyOFF for the cylinder's AccessesIndex on the given side denies access, and every
        /// other access type counts as allowed. The access table is read from the current
        /// authentication context; the ckey argument supplies only its type.
        /// </summary>
        private bool HasAccess(DataModel.CKey ckey, DataModel.Lists.CylinderList.CylinderListItemAdapter cylinderListItem, Types.Lockchart.LockchartAccessSide side)
        {
            if (ckey.Type == CKeyType.Master)
                return true;

            if (Context.ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinderListItem.AccessesIndex, side) == Types.Accesses.AccessType.CKeyOFF)
                return false;

            return true;
        }

        /// <summary>
        /// EM and E_ map to side A, ME and _E to side B, and MM and EE to both. Any other value
        /// gives None, and SelectStyle then runs no access check for the row.
        /// </summary>
        private Types.Lockchart.LockchartAccessSide GetLockchartAccessSide(DataModel.Lists.CylinderList.CylinderListItemAdapter cylinderListItem)
        {
            switch (cylinderListItem.Type)
            {
                case DataModel.Lists.CylinderList.CylinderListItemTypeType.EM:
                case DataModel.Lists.CylinderList.CylinderListItemTypeType.E_:
                    return Types.Lockchart.LockchartAccessSide.A;

                case DataModel.Lists.CylinderList.CylinderListItemTypeType.ME:
                case DataModel.Lists.CylinderList.CylinderListItemTypeType._E:
                    return Types.Lockchart.LockchartAccessSide.B;

                case DataModel.Lists.CylinderList.CylinderListItemTypeType.MM:
                case DataModel.Lists.CylinderList.CylinderListItemTypeType.EE:
                    return Types.Lockchart.LockchartAccessSide.Both;

                default:
                    return Types.Lockchart.LockchartAccessSide.None;
            }
        }
    }
}
