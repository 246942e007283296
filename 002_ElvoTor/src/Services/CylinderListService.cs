/*
 * Keeps the cylinder list of one system as a flat, Position-ordered sequence of rows: ungrouped
 * cylinders, cylinder groups, and grouped cylinders listed under a group that is open. Two
 * parallel lists are kept: the working list _cylinderListFull and the base class's Entities, which
 * the returned collection exposes. LoadCylinders fills both with cylinders and groups only.
 * GetCylinderListBySystem then syncs or filters Entities, and OpenNode and CloseNode add or remove
 * grouped rows right after a group row. In Filtered mode, set through SetDataMode, node expansion
 * edits the caller's list instead of Entities. Clearing DataLoaded, as UpdateCylinderGroup,
 * UpdateCylinderFromCylinderGroup and Reset do, makes the next load rebuild everything from the
 * cylinder and group services.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Resources.Languages;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;
using ElvoTor.Types.UI;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    /// <summary>
    /// Row identity throughout is the pair ID.ID plus ID.ItemType, because a cylinder row, a
    /// grouped-cylinder row and a group row can share the same numeric ID.
    /// </summary>
    public class CylinderListService : DataServiceBase<CylinderListItemAdapter, CylinderListItemID>, ICylinderListService
    {
        /// <summary>
        /// Resolved on first use through the CylindersService property, not in the constructor.
        /// </summary>
        private ICylindersService _cylindersService;

        private ICylinderGroupsService _cylinderGroupsService;

        /// <summary>
        /// Holds the very collection passed to SetDataMode, not a copy. Filtered-mode OpenNode and
        /// CloseNode insert into and remove from it, and CloseNode counts child rows in it in both
        /// modes.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> _cylinderListFilteredAux;
        /// <summary>
        /// Only Normal mode lets GetCylinderListBySystem rebuild Entities. It also picks which list
        /// OpenNode, CloseNode and GetIndexByDataMode work on.
        /// </summary>
        private CylinderListDataMode _listCylinderDataMode;
        /// <summary>
        /// Snapshot of the SetDataMode list's items at that moment. Filtered-mode OpenNode copies
        /// grouped rows back from it after CloseNode has removed them from
        /// _cylinderListFilteredAux.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> _cylinderListFiltered;

        /// <summary>
        /// Working list that mirrors the rows in Normal mode, including grouped rows under opened
        /// groups. It stays null until LoadCylinders first runs, so the methods that touch it need
        /// a prior load.
        /// </summary>
        private List<CylinderListItemAdapter> _cylinderListFull;
        /// <summary>
        /// Starts true, so the first GetCylinderListBySystem with showAll true does not count as a
        /// filter change.
        /// </summary>
        private bool _showAllStatuses;
        /// <summary>
        /// Set by every successful LoadCylinders and cleared by the next rebuild in
        /// GetCylinderListBySystem. This way fresh data is synced into Entities once even when the
        /// caller passes reset false.
        /// </summary>
        private bool _listReloaded;

        /// <summary>
        /// Starts in Normal mode with empty filtered lists. No data is loaded until the first
        /// GetCylinderListBySystem or other load call.
        /// </summary>
        public CylinderListService() : base(ListEntityType.CylinderList)
        {
            _cylinderListFilteredAux = new ObservableCollection<CylinderListItemAdapter>();

            _cylinderListFiltered = new ObservableCollection<CylinderListItemAdapter>();

            _listCylinderDataMode = CylinderListDataMode.Normal;

            _showAllStatuses = true;
        }

        /// <summary>
        /// Both services come from the ServiceLocator on first access and are cached in the backing
        /// fields.
        /// </summary>
        private ICylindersService CylindersService => _cylindersService ?? (_cylindersService = ServiceLocator.Current.GetService<ICylindersService>());
        private ICylinderGroupsService CylinderGroupsService => _cylinderGroupsService ?? (_cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>());

        /// <summary>
        /// Loads the data once unless DataLoaded was cleared. The visible list is only rebuilt when
        /// showAll differs from the last call, reset is true or the data was reloaded since the
        /// last rebuild. Otherwise the current Entities are returned unchanged, apart from the sort
        /// of the working list.
        /// </summary>
        public ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, bool showAll, bool reset)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Cylinder_Load_For_System + idSystem.ToString());

            // No-op when DataLoaded is already true. Otherwise it clears Entities and refills both
            // lists with cylinder and group rows only.
            LoadCylinders(idSystem);

            // A rebuild is triggered by any one of three things: a change of showAll, an explicit
            // reset, or a reload since the last rebuild. The new showAll is stored either way.
            bool resetList = false;
            if (_showAllStatuses != showAll)
            {
                resetList = true;
            }
            _showAllStatuses = showAll;
            if (resetList == false && (reset || _listReloaded))
            {
                resetList = true;
            }

            // The working list is sorted on every call, even when no rebuild follows. List.Sort is
            // not stable, so rows with equal Position may swap order.
            _cylinderListFull.Sort(delegate (CylinderListItemAdapter item1, CylinderListItemAdapter item2)
            {
                return item1.Position.CompareTo(item2.Position);
            });
            
            // In Filtered mode Entities is never rebuilt here, and _listReloaded stays true until
            // a Normal-mode call.
            if (resetList && _listCylinderDataMode == CylinderListDataMode.Normal)
            {
                _listReloaded = false;
                // Hiding statuses only removes rows from Entities. Rows hidden earlier come back
                // only through the show-all branch below.
                if (!_showAllStatuses)
                {
                    // Matches are collected first and removed after the scan, so removing does not
                    // shift the indexes the loop is walking.
                    ObservableCollection<CylinderListItemAdapter> toDelete = new ObservableCollection<CylinderListItemAdapter>();
                    for(int i = 0; i < Entities.Count; i++)
                    {
                        if(Entities[i].ID.ItemType == CylinderListItemType.CylinderGrouped || Entities[i].ID.ItemType == CylinderListItemType.Cylinder)
                        {
                            // Any cylinder row, grouped or not, is hidden when its status is
                            // Broken, Lost or Planned.
                            if (Entities[i].Status == CylinderStatus.Broken || Entities[i].Status == CylinderStatus.Lost || Entities[i].Status == CylinderStatus.Planned)
                            {
                                toDelete.Add(Entities[i]);
                            }
                        }
                        else
                        {
                            // Every row that is not a cylinder or grouped cylinder is cast as a
                            // group row here.
                            var cylinderGroupAdapter = (CylinderListItemCylinderGroupAdapter)Entities[i];
                            // Groups whose NodeState is None are always kept. Other groups are
                            // dropped when none of their cylinders is InStock or Installed.
                            if(cylinderGroupAdapter.NodeState != ListNodeState.None)
                            {
                                ObservableCollection<Cylinder> cylindersOfGroup = CylindersService.GetCylindersByCylinderGroup(cylinderGroupAdapter.UnderlyingCylinderGroup);
                                int cylindersOfGroupQty = cylindersOfGroup.Count;
                                int goodCylindersGroup = 0;
                                // The loop stops at the first cylinder that is InStock or
                                // Installed, so goodCylindersGroup only ever ends as 0 or 1.
                                for (int j = 0; j < cylindersOfGroupQty; j++)
                                {
                                    if (cylindersOfGroup[j].Status != CylinderStatus.InStock && cylindersOfGroup[j].Status != CylinderStatus.Installed)
                                    {
                                        continue;
                                    }
                                    goodCylindersGroup++;
                                    break;
                                }

                                if (goodCylindersGroup == 0)
                                {
                                    toDelete.Add(cylinderGroupAdapter);
                                }
                            }
                        }
                    }
                    foreach(var toDeleteItem in toDelete)
                    {
                        RemoveEntity(toDeleteItem);
                    }
                }
                else
                {
                    // The loop walks the working list by index and keeps Entities aligned to it. A
                    // row already in Entities is replaced by the working-list instance, and a
                    // missing row is inserted at the same index i.
                    for (int i = 0; i < _cylinderListFull.Count; i++)
                    {
                        bool isNew = true;
                        // A row counts as present only when both ID.ID and ItemType match. Rows in
                        // Entities that are absent from the working list are left in place.
                        for (int j = 0; j < Entities.Count; j++)
                        {
                            if (Entities[j].ID.ID == _cylinderListFull[i].ID.ID)
                            {
                                if (Entities[j].ID.ItemType == _cylinderListFull[i].ID.ItemType)
                                {
                                    isNew = false;
                                    Entities[j] = _cylinderListFull[i];
                                    break;
                                }
                            }
                        }

                        // An opened group gets its missing grouped rows inserted straight after it
                        // in the working list. Because the loop re-reads Count, it reaches these
                        // rows on later passes and inserts them into Entities too. Example: [A, G
                        // opened with x and y, B] becomes [A, G, x, y, B], and x and y are then
                        // added to Entities at indexes 2 and 3.
                        if (_cylinderListFull[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                        {
                            if (_cylinderListFull[i].NodeState == ListNodeState.Opened)
                            {
                                ObservableCollection<Cylinder> cylinders = CylindersService.GetCylindersByCylinderGroup(((CylinderListItemCylinderGroupAdapter)_cylinderListFull[i]).UnderlyingCylinderGroup);
                                int cylinderGroupIndex = i;
                                int count = cylinders.Count;
                                for ( int j = 0; j < count; j++)
                                {
                                    bool needsAdd = true;
                                    // Skips a cylinder that already has a grouped row anywhere in
                                    // the working list, so repeated rebuilds do not duplicate it.
                                    for (int k = 0; k < _cylinderListFull.Count; k++)
                                    {
                                        if (_cylinderListFull[k].ID.ID == cylinders[j].ID)
                                        {
                                            if (_cylinderListFull[k].ID.ItemType == CylinderListItemType.CylinderGrouped)
                                            {
                                                needsAdd = false;
                                                break;
                                            }
                                        }
                                    }

                                    if (needsAdd)
                                    {
                                        _cylinderListFull.Insert(cylinderGroupIndex + 1 + j, new CylinderListItemCylinderGroupedAdapter(cylinders[j]));
                                    }
                                }
                            }
                        }

                        // A group that has cylinders but still shows NodeState None is marked
                        // Closed, which makes it expandable.
                        if (_cylinderListFull[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                        {
                            if (_cylinderListFull[i].NodeState == ListNodeState.None)
                            {
                                if (((CylinderListItemCylinderGroupAdapter)_cylinderListFull[i]).UnderlyingCylinderGroup.CylinderQty > 0)
                                {
                                    _cylinderListFull[i].NodeState = ListNodeState.Closed;
                                }
                            }
                        }

                        if (isNew == true)
                        {
                            Entities.Insert(i, _cylinderListFull[i]);
                        }

                    }
                }
            }

            // The same Entities collection is returned on every call, whether or not it was
            // rebuilt.
            return Entities;
        }

        /// <summary>
        /// Builds a fresh list that ignores grouping: every cylinder, grouped or not, gets a plain
        /// cylinder row, plus one row per group. It never touches Entities, the working list or
        /// DataLoaded.
        /// </summary>
        public List<CylinderListItemAdapter> GetFullCylinderListBySystem(int idSystem)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Cylinder_Load_For_System);
            ObservableCollection<Cylinder> cylinders = CylindersService.GetCylindersBySystem(idSystem);
            ObservableCollection<CylinderListItemAdapter> cylinderListFull = new ObservableCollection<CylinderListItemAdapter>();
            int cntCylinders = cylinders.Count;
            for (int i = 0; i < cntCylinders; i++)
            {
                CylinderListItemCylinderAdapter newCylinder = new CylinderListItemCylinderAdapter(cylinders[i]);

                cylinderListFull.Add(newCylinder);
            }

            ObservableCollection<CylinderGroup> cylinderGroups = CylinderGroupsService.GetCylinderGroupsBySystem(idSystem);
            int cntCylinderGroups = cylinderGroups.Count;

            for (int i = 0; i < cntCylinderGroups; i++)
            {
                CylinderListItemCylinderGroupAdapter newCylinderGroup = new CylinderListItemCylinderGroupAdapter(cylinderGroups[i]);

                cylinderListFull.Add(newCylinderGroup);
            }
            // OrderBy is stable, so when Positions tie, cylinders stay ahead of groups.
            return cylinderListFull.OrderBy(item => item.Position).ToList();
        }

        /// <summary>
        /// Switches the list that node expansion works on. Later OpenNode and CloseNode calls in
        /// Filtered mode edit baseList itself.
        /// </summary>
        public void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Cylinder_List_Data_Mode + dataMode.ToString());
            _cylinderListFilteredAux = baseList;
            // The snapshot copy is taken now, so rows removed from baseList later can still be
            // found in _cylinderListFiltered.
            _cylinderListFiltered.Clear();
            for(int i = 0; i < baseList.Count; i++)
            {
                _cylinderListFiltered.Add(baseList[i]);
            }
            _listCylinderDataMode = dataMode;
        }

        public CylinderListDataMode GetDataMode()
        {
            return _listCylinderDataMode;
        }

        /// <summary>
        /// Returns the list last passed to SetDataMode, including any rows OpenNode or CloseNode
        /// have since added or removed. It is an empty collection if SetDataMode was never called.
        /// </summary>
        public ObservableCollection<CylinderListItemAdapter> GetCylinderListFilterForReport()
        {
            return _cylinderListFilteredAux;
        }

        /// <summary>
        /// Only appends to Entities; the working list is not updated here, unlike in
        /// CreateMultipleCylinder.
        /// </summary>
        public void CreateCylinder(CylinderListItemCylinderAdapter cylinderAdapter)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Save_Cylinder);
            // A cylinder assigned to a group gets no row of its own; it shows up only when its
            // group is opened.
            if (cylinderAdapter.UnderlyingCylinder.IDCylinderGroup == 0)
            {
                InsertEntity(Entities.Count, cylinderAdapter);
            }
        }
        
        /// <summary>
        /// Removes the first Entities row matching both ID.ID and ItemType, then the working-list
        /// row matching ID.ID and Type. Nothing happens if Entities has no match.
        /// </summary>
        public void DeleteCylinder(CylinderListItemCylinderAdapter cylinderAdapter)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Delete_Cylinder);
            
            // Placeholder whose ID is checked against null below to tell whether the loop found a
            // match.
            CylinderListItemAdapter cylinderAdapterToDelete = new CylinderListItemAdapter();

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == cylinderAdapter.ID.ID)
                {
                    if (Entities[i].ID.ItemType == cylinderAdapter.ID.ItemType)
                    {
                        cylinderAdapterToDelete = Entities[i];
                        break;
                    }
                }
            }
            if (cylinderAdapterToDelete.ID != null)
            {
                RemoveEntity(cylinderAdapterToDelete);
                // If Find returns null, List.Remove(null) just returns false, so a row missing
                // from the working list does not throw.
                bool result = _cylinderListFull.Remove(_cylinderListFull.Find(item => (item.ID.ID == cylinderAdapterToDelete.ID.ID
                                                             && item.Type == cylinderAdapterToDelete.Type)));
            }
        }

        /// <summary>
        /// Ungrouped cylinders are appended to the end of both the working list and Entities.
        /// Grouped cylinders get no row. The return value is the adapter of the last cylinder in the
        /// input, or null when the input is empty.
        /// </summary>
        public CylinderListItemCylinderAdapter CreateMultipleCylinder(List<Cylinder> cylinders)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Save_Multiples_Cylinders);
            CylinderListItemCylinderAdapter lastCylinder = null;
            foreach (Cylinder cyl in cylinders)
            {
                if (cyl.IDCylinderGroup == 0)
                {
                    CylinderListItemCylinderAdapter newCylinder = new CylinderListItemCylinderAdapter(cyl);
                    _cylinderListFull.Insert(_cylinderListFull.Count, newCylinder);
                    InsertEntity(Entities.Count, newCylinder);
                    lastCylinder = newCylinder;
                }
                else
                {
                    // For grouped cylinders this adapter is built only as the return value; it is
                    // added to neither list.
                    lastCylinder = new CylinderListItemCylinderGroupedAdapter(cyl);
                }
            }
            return lastCylinder;
        }

        /// <summary>
        /// Removes the top-level cylinder rows of the cylinders that now belong to the group, then
        /// adds the group row. The working list is not changed here.
        /// </summary>
        public void CreateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Create_Cylinder_Group);
            ObservableCollection<Cylinder> cylindersGrouped = CylindersService.GetCylindersByCylinderGroup(cylinderGroupAdapter.UnderlyingCylinderGroup);

            ObservableCollection<CylinderListItemAdapter> lastCylinders = new ObservableCollection<CylinderListItemAdapter>();

            // Membership comes from the cylinders service at call time, so the cylinders must
            // already be assigned to the group before this runs.
            foreach (Cylinder cyl in cylindersGrouped)
            {
                for (int i = 0; i < Entities.Count; i++)
                {
                    if (Entities[i].ID.ID == cyl.ID)
                    {
                        if (Entities[i].ID.ItemType == CylinderListItemType.Cylinder)
                        {
                            lastCylinders.Add(Entities[i]);
                        }
                    }
                }
            }
            // Removal happens after the scan so the index loop over Entities is not disturbed.
            for (int i = 0; i < lastCylinders.Count; i++)
            {
                RemoveEntity(lastCylinders[i]);
            }
            AddEntity(cylinderGroupAdapter);
        }

        /// <summary>
        /// Only the group row is removed, from Entities and from the working list. Any grouped rows
        /// listed under it are not touched here.
        /// </summary>
        public void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Delete_Cylinder_Group);

            CylinderListItemAdapter cylinderGroupAdapterToDelete = new CylinderListItemAdapter();
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == cylinderGroupAdapter.ID.ID)
                {
                    if (Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        cylinderGroupAdapterToDelete = Entities[i];
                        break;
                    }
                }
            }
            if (cylinderGroupAdapterToDelete.ID != null)
            {
                RemoveEntity(cylinderGroupAdapterToDelete);
                _cylinderListFull.Remove(cylinderGroupAdapterToDelete);
            }
        }


        /// <summary>
        /// Refreshes one group after an edit by forcing a full reload and rebuild, then restoring
        /// the group's previous open or closed state.
        /// </summary>
        public void UpdateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            // Stays None if the group has no row in Entities. Only this value outlives the first
            // loop, because the reload below calls ClearEntities before rebuilding.
            ListNodeState oldState = ListNodeState.None;

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == cylinderGroupAdapter.ID.ID)
                {
                    if (Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        oldState = Entities[i].NodeState;
                        Entities[i] = cylinderGroupAdapter;
                        break;
                    }
                }
            }

            // Clearing DataLoaded makes LoadCylinders fetch everything again. Passing reset true
            // then forces the rebuild in GetCylinderListBySystem.
            DataLoaded = false;
            ObservableCollection<CylinderListItemAdapter> cylinderListFull = GetCylinderListBySystem(cylinderGroupAdapter.IDSystem, _showAllStatuses, true);

            // The row is searched for again because the reload created new adapter instances.
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == cylinderGroupAdapter.ID.ID)
                {
                    if(Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        // An empty group is always set to None. Otherwise the old state is
                        // restored, and if that was None on a non-empty group, the OpenNode call
                        // below still opens it.
                        if(((CylinderListItemCylinderGroupAdapter)Entities[i]).UnderlyingCylinderGroup.CylinderQty == 0)
                        {
                            Entities[i].NodeState = ListNodeState.None;
                        }
                        else
                        {
                            Entities[i].NodeState = oldState;
                        }
                        // A group that was Closed stays closed. Opened or None groups are expanded
                        // again so their children reflect the update.
                        if (oldState == ListNodeState.Closed)
                        {
                            break;
                        }
                        OpenNode((CylinderListItemCylinderGroupAdapter)Entities[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Expands a group by inserting rows for its cylinders right after the group row. Any
        /// exception is logged and shown as a generic error dialog instead of propagating.
        /// </summary>
        public void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            try
            {
                LogManager.LogTechnical(LanguageResourcesXLIFF.Open_Node);
                CylinderGroup cylinderGroup = cylinderGroupAdapter.UnderlyingCylinderGroup;
                int adapterCutIndex = -1;
                // An empty group cannot be expanded; its state is forced to None and nothing else
                // happens.
                if (cylinderGroup.CylinderQty == 0)
                {
                    if (cylinderGroupAdapter.NodeState != ListNodeState.None)
                    {
                        cylinderGroupAdapter.NodeState = ListNodeState.None;
                    }
                }
                if (cylinderGroup.CylinderQty > 0)
                {
                    LogManager.LogTechnical(LanguageResourcesXLIFF.Open_Node_With_Cylinders);
                    if (_listCylinderDataMode == CylinderListDataMode.Normal)
                    {
                        LogManager.LogTechnical(LanguageResourcesXLIFF.Open_Node_Normal_Mode);
                        ObservableCollection<Cylinder> cylindersGrouped = CylindersService.GetCylindersByCylinderGroup(cylinderGroup);
                        // Children are placed in Position order, so the i-th child goes i+1 rows
                        // after the group.
                        List<Cylinder> cylindersGroupedList = cylindersGrouped.OrderBy(item => item.Position).ToList();
                        adapterCutIndex = GetIndexByDataMode(cylinderGroupAdapter);
                        int cylindersCounter = cylindersGrouped.Count;
                        int cylindersGroupedNotInStock = 0;
                        // Rows go into Entities on every call, even when the working list already
                        // holds them. Opening an already opened node therefore needs a CloseNode
                        // first, as UpdateCylinderFromCylinderGroup does.
                        for (int i = 0; i < cylindersCounter; i++)
                        {
                            // Obtengo la cantidad de cilindros agrupados cerrados y que se encuentran anteriores al grupo
                            // con la posición del cilindro para saber si es que tenemos que agregarlo en el resultado final
                            int totalGroupedCylindersCollapsed = 0;
                            // Sums the cylinder counts of Closed groups that sit before this group
                            // and before this cylinder's Position. Their cylinders have no rows,
                            // so this sum is the gap between Position and list index.
                            foreach (var item in _cylinderListFull.OrderBy(item => item.Position))
                            {
                                if (item.Position >= cylinderGroup.Position)
                                {
                                    break;
                                }
                                if (item is CylinderListItemCylinderGroupAdapter)
                                {
                                    if (item.NodeState == ListNodeState.Closed)
                                    {
                                        if (item.Position < cylindersGroupedList[i].Position)
                                        {
                                            totalGroupedCylindersCollapsed += ((CylinderListItemCylinderGroupAdapter)item).UnderlyingCylinderGroup.CylinderQty;
                                        }
                                    }
                                }
                            }

                            // Scans the working list for the group's index and for an existing
                            // grouped row of this cylinder. The scan stops at the first match of
                            // the latter.
                            bool addCylinder = true;
                            adapterCutIndex = -1;
                            // Verifico si el cilindro está revuelto en la ruta anterior de cilindros no agrupados con la posición del grupo
                            for (int j = 0; j < _cylinderListFull.Count; j++)
                            {
                                if (_cylinderListFull[j].ID.ID == cylinderGroupAdapter.ID.ID
                                && _cylinderListFull[j].ID.ItemType == CylinderListItemType.CylinderGroup)
                                {
                                    adapterCutIndex = j;
                                }
                                if (_cylinderListFull[j].ID.ID == cylindersGroupedList[i].ID
                                    && _cylinderListFull[j].ID.ItemType == CylinderListItemType.CylinderGrouped)
                                {
                                    addCylinder = false;
                                    break;
                                }
                            }

                            // If the group row is missing from the working list, it is inserted at
                            // Position minus the collapsed count minus one. Example: Position 10
                            // with closed groups of 3 and 2 cylinders before it gives index 10 - 5
                            // - 1 = 4.
                            if (adapterCutIndex == -1)
                            {
                                _cylinderListFull.Insert(cylinderGroupAdapter.Position - totalGroupedCylindersCollapsed - 1, cylinderGroupAdapter);
                                adapterCutIndex = cylinderGroupAdapter.Position - totalGroupedCylindersCollapsed - 1;
                            }

                            // The working list gets each child once, placed i+1 rows after the
                            // group.
                            if (addCylinder == true)
                            {
                                _cylinderListFull.Insert(adapterCutIndex + i + 1, new CylinderListItemCylinderGroupedAdapter(cylindersGroupedList[i]));
                            }

                            // Entities.IndexOf needs the very adapter instance held in Entities.
                            // If it is absent, IndexOf gives -1 and the row lands at index i from
                            // the top.
                            if (_showAllStatuses == true)
                            {
                                InsertEntity(Entities.IndexOf(cylinderGroupAdapter) + i + 1, new CylinderListItemCylinderGroupedAdapter(cylindersGroupedList[i]));
                            }
                            else
                            {
                                // With statuses filtered, only InStock and Installed cylinders get
                                // a row. cylindersGroupedNotInStock counts the rows inserted so
                                // far, so they stay packed right under the group.
                                if(cylindersGroupedList[i].Status != CylinderStatus.InStock && cylindersGroupedList[i].Status != CylinderStatus.Installed)
                                {
                                    continue;
                                }
                                InsertEntity(Entities.IndexOf(cylinderGroupAdapter) + cylindersGroupedNotInStock + 1, new CylinderListItemCylinderGroupedAdapter(cylindersGroupedList[i]));
                                cylindersGroupedNotInStock++;
                            }

                        }
                        if (_showAllStatuses == true)
                        {
                            if (cylinderGroup.CylinderQty > 0)
                            {
                                if (cylinderGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    cylinderGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                        else
                        {
                            // When filtering leaves no visible child, the group's NodeState is
                            // left as it was.
                            if (cylindersGroupedNotInStock > 0)
                            {
                                if (cylinderGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    cylinderGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                    }
                    // In Filtered mode NodeState is not changed. Children are copied from the
                    // SetDataMode snapshot into the caller's list, each placed after the previous
                    // one, so snapshot order is kept.
                    if (_listCylinderDataMode == CylinderListDataMode.Filtered)
                    {
                        LogManager.LogTechnical(LanguageResourcesXLIFF.Open_Node_Filter_Mode);
                        adapterCutIndex = GetIndexByDataMode(cylinderGroupAdapter);

                        for (int i = 0; i < _cylinderListFiltered.Count; i++)
                        {
                            if (_cylinderListFiltered[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                            {
                                if (((CylinderListItemCylinderGroupedAdapter)_cylinderListFiltered[i]).UnderlyingCylinder.IDCylinderGroup == cylinderGroupAdapter.ID.ID)
                                {
                                    _cylinderListFilteredAux.Insert(adapterCutIndex + 1, _cylinderListFiltered[i]);
                                    adapterCutIndex++;
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[LanguageKeys.SomethingWentWrong]);
            }
        }

        /// <summary>
        /// Collapses a group by removing the consecutive non-group, non-cylinder rows that follow
        /// it. Errors are logged and shown as a generic error dialog.
        /// </summary>
        public void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            try
            {
                LogManager.LogTechnical(LanguageResourcesXLIFF.Close_Node);
                CylinderGroup cylinderGroup = cylinderGroupAdapter.UnderlyingCylinderGroup;
                // In Normal mode this is the group's index in Entities, while the rows to remove
                // are counted in _cylinderListFilteredAux in both modes.
                int adapterCutIndex = GetIndexByDataMode(cylinderGroupAdapter);
                int adapterCutIndexToRemove = adapterCutIndex + 1;
                int cylindersToRemove = 0;
                int cntAdapter = _cylinderListFilteredAux.Count;
                // Counting stops at the next group row, the next cylinder row or the end of the
                // list. Example: [G, x, y, C] with G at 0 gives a count of 2.
                while (adapterCutIndexToRemove < cntAdapter)
                {
                    var itemAdapter = _cylinderListFilteredAux[adapterCutIndexToRemove];
                    if (itemAdapter.ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        break;
                    }
                    if (itemAdapter.ID.ItemType == CylinderListItemType.Cylinder)
                    {
                        break;
                    }
                    cylindersToRemove++;
                    adapterCutIndexToRemove++;
                }
                // In the working list the first group row with this ID is marked Closed, and
                // grouped rows after it are removed until a group or cylinder row or the end is
                // reached.
                if (_listCylinderDataMode == CylinderListDataMode.Normal)
                {
                    LogManager.LogTechnical(LanguageResourcesXLIFF.Close_Node_Normal_Mode);
                    for (int i = 0; i < _cylinderListFull.Count; i++)
                    {
                        bool found = false;
                        if (_cylinderListFull[i].ID.ID == cylinderGroupAdapter.ID.ID)
                        {
                            if (_cylinderListFull[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                _cylinderListFull[i].NodeState = ListNodeState.Closed;
                                found = true;
                            }
                        }
                        if (found)
                        {
                            while (true)
                            {
                                if (i + 1 < _cylinderListFull.Count)
                                {
                                    var nextItem = _cylinderListFull[i + 1];
                                    if (nextItem.ID.ItemType == CylinderListItemType.CylinderGroup || nextItem.ID.ItemType == CylinderListItemType.Cylinder)
                                    {
                                        break;
                                    }
                                    _cylinderListFull.RemoveAt(i + 1);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // Removes the counted rows from Entities, starting right after the group row.
                    RemoveEntitiesAt(adapterCutIndex + 1, cylindersToRemove);
                }

                if (_listCylinderDataMode == CylinderListDataMode.Filtered)
                {
                    LogManager.LogTechnical(LanguageResourcesXLIFF.Close_Node_Filter_Mode);
                    // Removing at the same index each time works because every removal shifts the
                    // next child into that slot.
                    for (int i = 0; i < cylindersToRemove; i++)
                    {
                        _cylinderListFilteredAux.RemoveAt(adapterCutIndex + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[LanguageKeys.SomethingWentWrong]);
            }
        }

        /// <summary>
        /// Reloads the data, then refreshes the rows of the group a cylinder left and the group it
        /// joined. An already opened group is closed and reopened so its children are rebuilt.
        /// </summary>
        public void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup, int idSystem)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Update_Cylinder_Flow);

            // Forces LoadCylinders to clear Entities and rebuild both lists with top-level rows
            // only.
            DataLoaded = false;

            LoadCylinders(idSystem);

            // Entities.Count is re-read each pass, so grouped rows inserted by OpenNode are
            // visited too. They are skipped because they are not group rows.
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (Entities[i].ID.ID == idOldCylinderGroup)
                    {
                        LogManager.LogTechnical(LanguageResourcesXLIFF.Open_Cylinder_Group);
                        LogManager.LogTechnical(LanguageResourcesXLIFF.Cylinder_Group_Node_State);
                        if (Entities[i].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((CylinderListItemCylinderGroupAdapter)Entities[i]);
                            LogManager.LogTechnical(LanguageResourcesXLIFF.Opened_Cylinder_Group);
                        }
                        else
                        {
                            CloseNode((CylinderListItemCylinderGroupAdapter)Entities[i]);
                            LogManager.LogTechnical(LanguageResourcesXLIFF.Close_Cylinder_Group);
                            OpenNode((CylinderListItemCylinderGroupAdapter)Entities[i]);
                            LogManager.LogTechnical(LanguageResourcesXLIFF.Opened_Cylinder_Group);
                        }
                    }
                    // If the old and new IDs are the same, both branches run on one row: the first
                    // opens it, and the second closes and reopens it.
                    if (Entities[i].ID.ID == idNewCylinderGroup)
                    {
                        LogManager.LogTechnical(LanguageResourcesXLIFF.Open_Cylinder_Group);
                        if (Entities[i].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((CylinderListItemCylinderGroupAdapter)Entities[i]);
                            LogManager.LogTechnical(LanguageResourcesXLIFF.Opened_Cylinder_Group);
                        }
                        else
                        {
                            CloseNode((CylinderListItemCylinderGroupAdapter)Entities[i]);
                            LogManager.LogTechnical(LanguageResourcesXLIFF.Close_Cylinder_Group);
                            OpenNode((CylinderListItemCylinderGroupAdapter)Entities[i]);
                            LogManager.LogTechnical(LanguageResourcesXLIFF.Opened_Cylinder_Group);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Always clears DataLoaded. With forceReload the data is fetched and the list rebuilt at
        /// once. Otherwise Entities is only cleared, and the next GetCylinderListBySystem reloads
        /// it.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            LogManager.LogTechnical(LanguageResourcesXLIFF.Cylinder_List_Reset);
            
            DataLoaded = false;
            if (forceReload)
            {
                // The returned collection is not needed; GetCylinderListBySystem updates Entities
                // in place.
                var cylinderListFull = GetCylinderListBySystem(idSystem, _showAllStatuses, true);
            }
            else
            {
                ClearEntities();
            }
        }

        /// <summary>
        /// Does nothing once DataLoaded is true. Otherwise it replaces both lists with rows for
        /// ungrouped cylinders and for groups; no grouped rows are added, so every group starts
        /// collapsed.
        /// </summary>
        private void LoadCylinders(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                // LoadingData is reset in the finally block even if a service call throws.
                // DataLoaded is only set after success, so a failed load is retried on the next
                // call.
                LoadingData = true;
                LogManager.LogTechnical(LanguageResourcesXLIFF.Data_Load_Start);
                ObservableCollection<Cylinder> cylinders = CylindersService.GetCylindersBySystem(idSystem);
                // Entities is cleared only after the cylinder fetch has returned.
                ClearEntities();
                LogManager.LogTechnical(LanguageResourcesXLIFF.Data_Load_Process);

                ObservableCollection<CylinderListItemAdapter> listFull = new ObservableCollection<CylinderListItemAdapter>();
                List<CylinderListItemAdapter> orderedList = new List<CylinderListItemAdapter>();
                int cntCylinders = cylinders.Count;
                LogManager.LogTechnical(LanguageResourcesXLIFF.Load_Data_Cylinder_List_Total + cntCylinders.ToString());
                for (int i = 0; i < cntCylinders; i++)
                {
                    if (cylinders[i].IDCylinderGroup == 0)
                    {
                        CylinderListItemCylinderAdapter newCylinder = new CylinderListItemCylinderAdapter(cylinders[i]);
                        listFull.Add(newCylinder);
                    }
                }

                ObservableCollection<CylinderGroup> cylinderGroups = CylinderGroupsService.GetCylinderGroupsBySystem(idSystem);
                int cntCylinderGroups = cylinderGroups.Count;

                for (int i = 0; i < cntCylinderGroups; i++)
                {
                    CylinderListItemCylinderGroupAdapter newCylinderGroup = new CylinderListItemCylinderGroupAdapter(cylinderGroups[i]);

                    listFull.Add(newCylinderGroup);
                }
                // OrderBy is stable, so equal Positions keep cylinders ahead of groups, and both
                // lists get the same adapter instances in the same order.
                orderedList = listFull.OrderBy(item => item.Position).ToList();
                _cylinderListFull = new List<CylinderListItemAdapter>();
                for (int i = 0; i < orderedList.Count; i++)
                {
                    _cylinderListFull.Add(orderedList[i]);
                    AddEntity(orderedList[i]);
                }
                
                LogManager.LogTechnical(LanguageResourcesXLIFF.Data_Load_Finish);
                DataLoaded = true;
                // Tells the next GetCylinderListBySystem to run its sync pass even without reset.
                _listReloaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Returns the group's index in Entities in Normal mode, otherwise in the SetDataMode list.
        /// The value is -1 when the adapter is not in that list.
        /// </summary>
        private int GetIndexByDataMode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            if (_listCylinderDataMode == CylinderListDataMode.Normal)
            {
                return Entities.IndexOf(cylinderGroupAdapter);
            }

            return _cylinderListFilteredAux.IndexOf(cylinderGroupAdapter);
        }
    }
}
