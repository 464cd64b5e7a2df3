using System.Collections.Generic;
using System.Linq;
using CalraVia.Core.Misc;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// A grid node: rows (GridEntity) of the entity model, optionally split into tab pages, kept
    /// in the project at {data source}/item or {data source}/tabPage/item.
    /// </summary>
    internal class DynamicNode : Node
    {
        private readonly List<GridEntity> _entities = new List<GridEntity>();
        private readonly List<PMTabPage> _tabPages = new List<PMTabPage>();
        private Dictionary<int, int> _tabIndexTabId = new Dictionary<int, int>();
        private List<GridEntity> _lastRemoved = new List<GridEntity>();
        private int? _selectedPageId;

        internal DynamicNode()
        {
            Mode = NodeViewMode.Grid;
            Status = new GridStatusInformation();
            Enabled = true;
        }

        internal GridEntityModel EntityModel { get; set; }
        internal Editing Editing { get; set; }
        internal bool Enabled { get; set; }

        internal GridStatusInformation GetGridStatus
        {
            get { return (GridStatusInformation)Status; }
        }

        internal static string GetItemXPath(bool manageTabs)
        {
            return manageTabs ? "tabPage/item" : "item";
        }

        /// <summary>
        /// The XPath of one row in the project, e.g. "prj/zones/item[@id=1001]".
        /// </summary>
        internal string GetItemDataSource(string entityId)
        {
            return string.Format("{0}/{1}[@id={2}]", GetDataSource(), GetItemXPath(ManageTabPages()), entityId);
        }

        internal bool ManageTabPages()
        {
            return Editing != null && Editing.ManageTabs;
        }

        internal override Node CloneNode(IDGenerator nidGenerator, IDGenerator eidGenerator, string tid, string fatherDataSource)
        {
            DynamicNode clone = new DynamicNode
            {
                Nid = nidGenerator.GetNextId(Nid),
                DataSource = DataSource,
                FatherDataSource = fatherDataSource,
                Tid = tid,
                Editing = Editing,
                Enabled = Enabled
            };
            clone.EntityModel = EntityModel.Clone(eidGenerator, clone.Nid, fatherDataSource);
            foreach (NodeEvent nodeEvent in HtNodeEvents.Values)
            {
                clone.AddEvent(nodeEvent.Clone());
            }
            return clone;
        }

        /// <summary>
        /// Empties the node of its rows and pages, e.g. before the project is read again; the
        /// selected page and rows stay selected (by id) once they are read back.
        /// </summary>
        internal void Clear()
        {
            _entities.Clear();
            _tabPages.Clear();
        }

        #region Rows

        /// <summary>
        /// The rows; sorted, they are in page order, and by Order within a page.
        /// </summary>
        internal List<GridEntity> GetGridEntities(bool sorted)
        {
            if (!sorted)
            {
                return new List<GridEntity>(_entities);
            }
            return _entities.OrderBy(e => GetPageOrder(e.TabPageId)).ThenBy(e => e.Order).ToList();
        }

        internal GridEntity GetEntity(int id)
        {
            return _entities.Find(e => e.Id == id);
        }

        internal void AddEntity(GridEntity entity)
        {
            _entities.Add(entity);
        }

        internal void RemoveEntity(int id)
        {
            RemoveEntities(new List<int> { id });
        }

        internal void RemoveEntities(List<int> ids)
        {
            _lastRemoved = _entities.Where(e => ids.Contains(e.Id)).ToList();
            _entities.RemoveAll(e => ids.Contains(e.Id));
        }

        internal List<int> GetEntityIds()
        {
            return GetGridEntities(true).Select(e => e.Id).ToList();
        }

        internal int GetNumberOfEntities()
        {
            return _entities.Count;
        }

        internal int GetNextEntityOrder()
        {
            return _entities.Count == 0 ? 1 : _entities.Max(e => e.Order) + 1;
        }

        internal int GetNextEntityOrder(int tabId)
        {
            List<GridEntity> page = GetAllEntitiesInPageSorted(tabId);
            return page.Count == 0 ? 1 : page.Max(e => e.Order) + 1;
        }

        internal List<GridCellEntity> GetAllGridCellEntities()
        {
            return GetGridEntities(true).SelectMany(e => e.Entities).ToList();
        }

        internal List<GridCellEntity> GetGridCellEntitiesByKey(string key)
        {
            return GetAllGridCellEntities().Where(c => c.Key == key).ToList();
        }

        internal void UpdateGridCellEntityValueByColumnKey(GridEntity entity, string value, string key)
        {
            GetEntity(entity.Id).GetGridCellEntityByKey(key).Value = value;
        }

        /// <summary>
        /// Sets the value in the node's own row with the id of the row given, and gives its cell.
        /// </summary>
        internal GridCellEntity UpdateGridCellEntityValueByColumnTag(GridEntity entity, string value, string tag)
        {
            GridCellEntity cell = GetEntity(entity.Id).GetEntityByColumnTag(tag);
            cell.Value = value;
            return cell;
        }

        /// <summary>
        /// Moves each row one place up (or down) in its page, in the order of the ids; a row at the
        /// edge, or behind a row that could not move, stays.
        /// </summary>
        internal void SwitchEntitiesOrder(List<int> ids, bool down)
        {
            List<int> stuck = new List<int>();
            foreach (int id in ids)
            {
                GridEntity entity = GetEntity(id);
                List<GridEntity> page = GetAllEntitiesInPageSorted(entity.TabPageId);
                int other = page.IndexOf(entity) + (down ? 1 : -1);
                if (other < 0 || other >= page.Count || stuck.Contains(page[other].Id))
                {
                    stuck.Add(id);
                    continue;
                }
                int order = entity.Order;
                entity.Order = page[other].Order;
                page[other].Order = order;
            }
        }

        /// <summary>
        /// After RemoveEntities: the row now in the place of the first one removed, else the last
        /// row before it in its page; -1 for none.
        /// </summary>
        internal int GetNextSelectedEntityOnRemove(List<int> removedIds)
        {
            GridEntity first = _lastRemoved.Where(e => removedIds.Contains(e.Id)).OrderBy(e => e.Order).FirstOrDefault();
            if (first == null)
            {
                return -1;
            }
            List<GridEntity> page = GetAllEntitiesInPageSorted(first.TabPageId);
            GridEntity next = page.FirstOrDefault(e => e.Order > first.Order) ?? page.LastOrDefault();
            return next == null ? -1 : next.Id;
        }

        #endregion

        #region Tab pages

        internal List<PMTabPage> GetTabPagesSorted()
        {
            return _tabPages.OrderBy(p => p.Order).ToList();
        }

        internal List<GridEntity> GetAllEntitiesInPageSorted(int tabId)
        {
            return _entities.Where(e => e.TabPageId == tabId).OrderBy(e => e.Order).ToList();
        }

        internal List<int> GetAllEntityIdsInPage(int tabId)
        {
            return GetAllEntitiesInPageSorted(tabId).Select(e => e.Id).ToList();
        }

        internal int GetNumberOfEntitiesFromTabId(int tabId)
        {
            return _entities.Count(e => e.TabPageId == tabId);
        }

        internal int GetNextTabId()
        {
            return _tabPages.Count == 0 ? 1 : _tabPages.Max(p => p.Id) + 1;
        }

        internal int GetNextTabOrder()
        {
            return _tabPages.Count + 1;
        }

        internal void AddTabPage(PMTabPage page)
        {
            _tabPages.Add(page);
        }

        /// <summary>
        /// Removes the page; the pages after it move up one place, so orders stay 1..N.
        /// </summary>
        internal void RemoveTabPage(int id)
        {
            _tabPages.RemoveAll(p => p.Id == id);
            Renumber(GetTabPagesSorted());
        }

        internal void RemoveAllEntitiesOfPage(int tabId)
        {
            _entities.RemoveAll(e => e.TabPageId == tabId);
        }

        internal PMTabPage GetTabPage(int id)
        {
            return _tabPages.Find(p => p.Id == id);
        }

        internal PMTabPage GetTabPageFromEntityId(int entityId)
        {
            GridEntity entity = GetEntity(entityId);
            return entity == null ? null : GetTabPage(entity.TabPageId);
        }

        internal int GetNumberOfPages()
        {
            return _tabPages.Count;
        }

        internal PMTabPage GetSelectedPage()
        {
            return _selectedPageId.HasValue ? GetTabPage(_selectedPageId.Value) : null;
        }

        internal PMTabPage SetFirstTabPageSelected()
        {
            PMTabPage first = GetTabPagesSorted().FirstOrDefault();
            _selectedPageId = first == null ? (int?)null : first.Id;
            return first;
        }

        internal void SetSelectedPage(int id)
        {
            _selectedPageId = id;
        }

        internal void SetSelectedPage(PMTabPage page)
        {
            _selectedPageId = page.Id;
        }

        internal void ResetSelectedPage()
        {
            _selectedPageId = null;
        }

        internal void SetSelectedTabPageIfNecessary()
        {
            if (GetSelectedPage() == null)
            {
                SetFirstTabPageSelected();
            }
        }

        /// <summary>
        /// The map of tab positions, from 0, to page ids, as the tab strip shows the pages.
        /// </summary>
        internal void SetTabIndexTabIdDictionaries(Dictionary<int, int> tabIndexTabId)
        {
            _tabIndexTabId = tabIndexTabId;
        }

        internal int GetPageIndexFromId(int id)
        {
            return _tabIndexTabId.Where(p => p.Value == id).Select(p => p.Key).DefaultIfEmpty(-1).First();
        }

        internal int GetPageIdFromIndex(int index)
        {
            int id;
            return _tabIndexTabId.TryGetValue(index, out id) ? id : -1;
        }

        /// <summary>
        /// Moves the page at one tab position to another, as the user dragged it; the orders and
        /// the position map follow.
        /// </summary>
        internal void ChangeTabPageIndex(int oldIndex, int newIndex)
        {
            List<PMTabPage> pages = GetTabPagesSorted();
            PMTabPage page = pages[oldIndex];
            pages.RemoveAt(oldIndex);
            pages.Insert(newIndex, page);
            Renumber(pages);
            _tabIndexTabId = pages.Select((p, i) => new { p, i }).ToDictionary(x => x.i, x => x.p.Id);
        }

        private static void Renumber(List<PMTabPage> pages)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Order = i + 1;
            }
        }

        private int GetPageOrder(int tabId)
        {
            PMTabPage page = GetTabPage(tabId);
            return page == null ? 0 : page.Order;
        }

        #endregion

        #region Selection

        internal void SetFocusedEntity(GridCellEntity cell)
        {
            GetGridStatus.FocusedEntity = cell;
        }

        internal GridCellEntity GetFocusedEntity()
        {
            return GetGridStatus.FocusedEntity;
        }

        internal void ResetFocusedEntity()
        {
            GetGridStatus.FocusedEntity = null;
        }

        internal void AddSelectedEntity(GridEntity entity)
        {
            GetGridStatus.SelectedItems.Add(entity);
        }

        internal void ResetSelectedEntities()
        {
            GetGridStatus.SelectedItems = new List<GridEntity>();
        }

        #endregion
    }
}
