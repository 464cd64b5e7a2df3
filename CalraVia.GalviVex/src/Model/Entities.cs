using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Misc;
using CalraVia.Core.SDCCore;
using CalraVia.Core.Validation.ProjectsValidity;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// The model of one component: nodes, categories, parameters, grid rows, templates and rules,
    /// with the copies of templates made for grid rows and the tree nodes they added.
    /// </summary>
    internal class Entities
    {
        private readonly List<Node> _nodes = new List<Node>();
        private readonly List<Category> _categories = new List<Category>();
        private readonly List<Parameter> _parameters = new List<Parameter>();
        private readonly List<Template> _templates = new List<Template>();
        private List<Event> _events = new List<Event>();
        private readonly Dictionary<string, List<Parameter>> _leafParameters = new Dictionary<string, List<Parameter>>();
        // entity id, father node id, added node id
        private readonly List<string[]> _entityDynamicNodes = new List<string[]>();
        private readonly IDGenerator _nidGenerator = new IDGenerator();
        private readonly IDGenerator _cidGenerator = new IDGenerator();
        private readonly IDGenerator _pidGenerator = new IDGenerator();
        private readonly IDGenerator _eidGenerator = new IDGenerator();

        internal Entities(List<string> localizationStrings)
        {
            LocalizationStrings = localizationStrings;
            DictLeafNodeIds = new Hashtable();
            DictLeafParametersDescription = new Hashtable();
        }

        /// <summary>
        /// Patterns, from the host, that every text value must match.
        /// </summary>
        internal List<string> LocalizationStrings { get; set; }
        /// <summary>
        /// Project leaf (XPath) to the id of the node showing it.
        /// </summary>
        internal IDictionary DictLeafNodeIds { get; private set; }
        /// <summary>
        /// Project leaf (XPath) to the descriptions (List&lt;string&gt;) of the parameters on it.
        /// </summary>
        internal IDictionary DictLeafParametersDescription { get; private set; }

        internal void Dispose()
        {
            _nodes.Clear();
            _categories.Clear();
            _parameters.Clear();
            _templates.Clear();
            _events.Clear();
            _leafParameters.Clear();
            _entityDynamicNodes.Clear();
        }

        #region Parsing

        internal void AddNode(Node node)
        {
            _nodes.Add(node);
        }

        internal void AddCategory(Category category)
        {
            _categories.Add(category);
        }

        internal void AddParameter(Parameter parameter)
        {
            _parameters.Add(parameter);
        }

        internal bool ExistsCategory(string cid)
        {
            return GetCategory(cid) != null;
        }

        internal void AddTemplate(Template template)
        {
            _templates.Add(template);
        }

        internal void AddEvent(Event e)
        {
            _events.Add(e);
        }

        internal void AddLeafParameter(string absPath, string pid)
        {
            if (!_leafParameters.ContainsKey(absPath))
            {
                _leafParameters.Add(absPath, new List<Parameter>());
            }
            _leafParameters[absPath].Add(GetParameter(pid));
        }

        /// <summary>
        /// The parameters on one leaf, as the list kept by the model.
        /// </summary>
        internal List<Parameter> GetLeafParameters(string absPath)
        {
            return _leafParameters[absPath];
        }

        /// <summary>
        /// Sorts the rules by priority, lowest first; rules of equal priority keep their order.
        /// </summary>
        internal void OrderEventsByPriority()
        {
            _events = _events.OrderBy(e => e.Priority).ToList();
        }

        internal void FillLeafNodeIdDict()
        {
            DictLeafNodeIds.Clear();
            foreach (Parameter p in _parameters.Where(p => !string.IsNullOrEmpty(p.GetAbsolutePath())))
            {
                DictLeafNodeIds[p.GetAbsolutePath()] = GetNodeIdByParameterId(p.Pid);
            }
            foreach (DynamicNode node in GetAllDynamicNodes())
            {
                DictLeafNodeIds[node.GetDataSource()] = node.Nid;
            }
        }

        internal void FillLeafParametersDescriptionDict()
        {
            DictLeafParametersDescription.Clear();
            foreach (Parameter p in _parameters.Where(p => !string.IsNullOrEmpty(p.GetAbsolutePath())))
            {
                List<string> descriptions = DictLeafParametersDescription[p.GetAbsolutePath()] as List<string>;
                if (descriptions == null)
                {
                    descriptions = new List<string>();
                    DictLeafParametersDescription[p.GetAbsolutePath()] = descriptions;
                }
                descriptions.Add(p.GetDescription());
            }
        }

        #endregion

        #region Nodes

        internal List<Node> GetNodes()
        {
            return new List<Node>(_nodes);
        }

        internal Node GetNode(string nid)
        {
            return _nodes.Find(n => n.Nid == nid);
        }

        internal bool ExistsNode(string nid)
        {
            return GetNode(nid) != null;
        }

        internal List<DynamicNode> GetAllDynamicNodes()
        {
            return _nodes.OfType<DynamicNode>().ToList();
        }

        /// <summary>
        /// The node if it is a grid node, else null.
        /// </summary>
        internal DynamicNode GetDynamicNode(string nid)
        {
            return GetNode(nid) as DynamicNode;
        }

        internal DynamicNode GetDynamicNodeByEntityModelId(string entityModelId)
        {
            return _nodes.OfType<DynamicNode>().FirstOrDefault(n => n.EntityModel.Id == entityModelId);
        }

        internal Node GetNodeByAbsPathModelEntity(string absPath)
        {
            int internalId;
            return GetNodeByAbsPathModelEntity(absPath, out internalId);
        }

        /// <summary>
        /// The node showing the value at the XPath; for a grid cell, internalId is its row's id,
        /// else -1.
        /// </summary>
        internal Node GetNodeByAbsPathModelEntity(string absPath, out int internalId)
        {
            internalId = -1;
            Parameter parameter = GetParByAbsPathModelEntity(absPath);
            if (parameter != null)
            {
                return GetNode(GetNodeIdByParameterId(parameter.Pid));
            }
            foreach (DynamicNode node in GetAllDynamicNodes())
            {
                GridCellEntity cell = node.GetAllGridCellEntities().FirstOrDefault(c => c.GetAbsolutePath() == absPath);
                if (cell != null)
                {
                    internalId = cell.EntityId;
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// The grid node whose data source holds the XPath, the deepest one when several do.
        /// </summary>
        internal Node GetNodeByDataSource(string absPath)
        {
            return GetAllDynamicNodes().Where(n => absPath == n.GetDataSource() || absPath.StartsWith(n.GetDataSource() + "/"))
                .OrderByDescending(n => n.GetDataSource().Length).FirstOrDefault();
        }

        internal string GetNodeIdByParameterId(string pid)
        {
            Parameter parameter = GetParameter(pid, true);
            return GetCategory(parameter.Cid).Nid;
        }

        /// <summary>
        /// The nodes of select-case templates and their copies.
        /// </summary>
        internal List<Node> GetAllScNodes()
        {
            return _nodes.Where(n => n.IsSCTemplate).ToList();
        }

        /// <summary>
        /// The ids of the nodes below the node, at any depth.
        /// </summary>
        internal List<string> GetDescendants(string nid)
        {
            List<string> descendants = GetDependantNids(nid);
            for (int i = 0; i < descendants.Count; i++)
            {
                descendants.AddRange(GetDependantNids(descendants[i]));
            }
            return descendants;
        }

        /// <summary>
        /// The ids of the nodes directly below the node.
        /// </summary>
        internal List<string> GetDependantNids(string nid)
        {
            return _nodes.Where(n => n.FatherNodeId == nid).Select(n => n.Nid).ToList();
        }

        /// <summary>
        /// Removes the node with its categories, parameters and the rule copies it owns.
        /// </summary>
        internal void RemoveNode(string nid)
        {
            List<string> cids = _categories.Where(c => c.Nid == nid).Select(c => c.Cid).ToList();
            _parameters.RemoveAll(p => cids.Contains(p.Cid));
            _categories.RemoveAll(c => c.Nid == nid);
            _events.RemoveAll(e => e.Nid == nid);
            _nodes.RemoveAll(n => n.Nid == nid);
        }

        /// <summary>
        /// Empties the grids and removes the template copies, before another project is read.
        /// </summary>
        internal void ClearDynamicNodes()
        {
            foreach (Node node in _nodes.Where(n => n.IsDynamicallyGenerated).ToList())
            {
                RemoveNode(node.Nid);
            }
            GetAllDynamicNodes().ForEach(n => n.Clear());
        }

        #endregion

        #region Categories and parameters

        internal List<Category> GetAllCategories()
        {
            return new List<Category>(_categories);
        }

        internal Category GetCategory(string cid)
        {
            return _categories.Find(c => c.Cid == cid);
        }

        internal List<Category> GetRootCategoriesByNodeId(string nid)
        {
            return _categories.Where(c => c.IsRoot && c.Nid == nid).OrderBy(c => c.Order).ToList();
        }

        internal List<Category> GetSortedChildCategories(string cid)
        {
            return GetCategory(cid).ChildCategoriesId.Select(GetCategory).OrderBy(c => c.Order).ToList();
        }

        internal List<Parameter> GetSortedChildParameters(string cid)
        {
            return GetCategory(cid).ChildParametersId.Select(pid => GetParameter(pid)).OrderBy(p => p.Order).ToList();
        }

        internal List<Parameter> GetAllParameters()
        {
            return new List<Parameter>(_parameters);
        }

        internal List<Parameter> GetParametersByNode(string nid)
        {
            List<string> cids = _categories.Where(c => c.Nid == nid).Select(c => c.Cid).ToList();
            return _parameters.Where(p => cids.Contains(p.Cid)).ToList();
        }

        internal Parameter GetParameter(string pid)
        {
            return GetParameter(pid, false);
        }

        /// <summary>
        /// The parameter, or null when there is none (a BTException with throwIfMissing).
        /// </summary>
        internal Parameter GetParameter(string pid, bool throwIfMissing)
        {
            Parameter parameter = _parameters.Find(p => p.Pid == pid);
            if (parameter == null && throwIfMissing)
            {
                throw new BTException(string.Format("The parameter {0} does not exist", pid));
            }
            return parameter;
        }

        internal Parameter GetParByAbsPathModelEntity(string absPath)
        {
            return _parameters.Find(p => p.GetAbsolutePath() == absPath);
        }

        internal Parameter GetEditorScenarioParameter()
        {
            return _parameters.Find(p => p.Content.Type == ModelEntityType.EditorScenari);
        }

        internal List<Parameter> GetAllLinkedParamters()
        {
            return _parameters.Where(p => !string.IsNullOrEmpty(p.LinkedNodeId)).ToList();
        }

        /// <summary>
        /// The parameters and grid cells of the type.
        /// </summary>
        internal List<ModelEntity> GetEntities(ModelEntityType type)
        {
            return GetAllModelEntities().Where(e => e.Content.Type == type).ToList();
        }

        private IEnumerable<ModelEntity> GetAllModelEntities()
        {
            return _parameters.Cast<ModelEntity>().Concat(GetAllDynamicNodes().SelectMany(n => n.GetAllGridCellEntities()));
        }

        #endregion

        #region Grid rows

        internal GridEntity GetGridEntity(string entityTypeId, int id)
        {
            DynamicNode node = GetDynamicNodeByEntityModelId(entityTypeId);
            return node == null ? null : node.GetEntity(id);
        }

        internal List<GridEntity> GetGridEntitiesByEntityTypeId(string entityTypeId)
        {
            DynamicNode node = GetDynamicNodeByEntityModelId(entityTypeId);
            return node == null ? new List<GridEntity>() : node.GetGridEntities(true);
        }

        #endregion

        #region Templates

        internal List<Template> GetAllTemplates()
        {
            return new List<Template>(_templates);
        }

        /// <summary>
        /// The template with the id, among the templates and their child templates.
        /// </summary>
        internal Template GetTemplate(string tid)
        {
            List<Template> all = new List<Template>(_templates);
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].ChildTemplates);
            }
            return all.Find(t => t.Tid == tid);
        }

        /// <summary>
        /// Copies the template, and its child templates below it, as new nodes on the data source
        /// (the node of a select-case template on its own item, newEntityId) under the father node;
        /// the first node is the copy of the template itself. Gives the new category ids, and the
        /// maps from the template's parameter and entity model ids to the copies' ids and from the
        /// template ids to the ids of their copies' nodes.
        /// </summary>
        internal List<Node> CreateTemplatedNodes(string dataSource, string newEntityId, string fatherNid, Template template, out List<string> newCids,
            out Dictionary<string, string> oldNewPid, out Dictionary<string, string> oldNewEntityId, out Dictionary<string, string> oldNewTid)
        {
            List<Node> nodes = new List<Node>();
            newCids = new List<string>();
            oldNewPid = new Dictionary<string, string>();
            oldNewEntityId = new Dictionary<string, string>();
            oldNewTid = new Dictionary<string, string>();
            CopyTemplate(template, dataSource, fatherNid, newEntityId, nodes, newCids, oldNewPid, oldNewEntityId, oldNewTid);
            foreach (Parameter p in oldNewPid.Values.Select(pid => GetParameter(pid)).Where(p => p.ComputedInfo != null))
            {
                p.ComputedInfo = p.ComputedInfo.Clone(oldNewPid);
            }
            return nodes;
        }

        /// <summary>
        /// Copies the rules of the templates copied (by their ids in oldNewTid) onto the copies'
        /// parameters, grids and nodes; the copies belong to the node newNid.
        /// </summary>
        internal void CloneEvents(string newNid, Dictionary<string, string> oldNewPid, Dictionary<string, string> oldNewEntityId, Dictionary<string, string> oldNewTid)
        {
            foreach (Event e in _events.Where(e => e.IsTemplateEvent() && oldNewTid.ContainsKey(e.TemplateId)).ToList())
            {
                Dictionary<string, string> oldNewId = new Dictionary<string, string>(oldNewPid);
                oldNewId[GetTemplate(e.TemplateId).Node.Nid] = oldNewTid[e.TemplateId];
                Event clone = e.Clone();
                clone.Target = Node.GetClonedExpression(e.Target, oldNewId, true);
                clone.TargetValue = Node.GetClonedExpression(e.TargetValue, oldNewPid);
                clone.EntityID = e.EntityID == null ? null : Node.GetClonedExpression(e.EntityID, oldNewEntityId, true);
                clone.Origins.Where(o => o.OriginType == E_EvOriginType.Parameter).ToList().ForEach(o => o.Origin = Node.GetClonedExpression(o.Origin, oldNewPid, true));
                clone.TemplateId = null;
                clone.Nid = newNid;
                _events.Add(clone);
            }
            OrderEventsByPriority();
        }

        private void CopyTemplate(Template template, string fatherDataSource, string fatherNid, string fatherGridEntityId, List<Node> nodes, List<string> newCids,
            Dictionary<string, string> oldNewPid, Dictionary<string, string> oldNewEntityId, Dictionary<string, string> oldNewTid)
        {
            Node node = template.Node.CloneNode(_nidGenerator, _eidGenerator, template.Tid, fatherDataSource);
            node.IsDynamicallyGenerated = true;
            node.FatherNodeId = fatherNid;
            node.FatherGridEntityId = fatherGridEntityId;
            if (node.IsSCTemplate && !string.IsNullOrEmpty(fatherGridEntityId))
            {
                node.DataSource = string.Format("{0}/item[@id={1}]", node.DataSource, fatherGridEntityId);
            }
            if (node is DynamicNode)
            {
                oldNewEntityId[((DynamicNode)template.Node).EntityModel.Id] = ((DynamicNode)node).EntityModel.Id;
            }
            oldNewTid[template.Tid] = node.Nid;
            nodes.Add(node);
            _nodes.Add(node);

            Dictionary<string, string> oldNewCid = new Dictionary<string, string>();
            foreach (Category category in template.Categories)
            {
                Category copy = category.Clone(_cidGenerator, node.Nid);
                oldNewCid[category.Cid] = copy.Cid;
                _categories.Add(copy);
                newCids.Add(copy.Cid);
            }
            foreach (Category category in template.Categories.Where(c => !c.IsRoot))
            {
                Category copy = GetCategory(oldNewCid[category.Cid]);
                copy.IdFather = oldNewCid[category.IdFather];
                GetCategory(copy.IdFather).AddChildCategoryId(copy.Cid);
            }
            foreach (Parameter parameter in template.Parameters)
            {
                Parameter copy = parameter.Clone(_pidGenerator, oldNewCid[parameter.Cid], node);
                oldNewPid[parameter.Pid] = copy.Pid;
                _parameters.Add(copy);
                GetCategory(copy.Cid).AddChildParameterId(copy.Pid);
            }
            foreach (Template child in template.ChildTemplates)
            {
                CopyTemplate(child, node.GetDataSource(), node.Nid, null, nodes, newCids, oldNewPid, oldNewEntityId, oldNewTid);
            }
        }

        #endregion

        #region Grid rows to added nodes

        internal void AddEntityDynamicNodeAssociation(string entityId, string fatherNid, string newNid)
        {
            _entityDynamicNodes.Add(new[] { entityId, fatherNid, newNid });
        }

        internal void RemoveEntityDynamicNodeAssociation(string entityId, string nid)
        {
            _entityDynamicNodes.RemoveAll(a => a[0] == entityId && a[1] == nid);
        }

        /// <summary>
        /// The nodes added for the row of the grid node nid.
        /// </summary>
        internal List<string> GetLinkedNodeIds(string entityId, string nid)
        {
            return _entityDynamicNodes.Where(a => a[0] == entityId && a[1] == nid).Select(a => a[2]).ToList();
        }

        internal List<string> GetAllEntityDynamicNodeValues()
        {
            return _entityDynamicNodes.Select(a => a[2]).ToList();
        }

        internal void ClearEntityDynamicNodeAssociation()
        {
            _entityDynamicNodes.Clear();
        }

        #endregion

        #region Rules

        internal List<Event> GetEventsToRunOnInit()
        {
            return _events.Where(e => !e.IsTemplateEvent() && e.RunOnInit()).ToList();
        }

        /// <summary>
        /// The rules with a condition on the parameter, or on the project leaf.
        /// </summary>
        internal List<Event> GetEventsByOrigin(string originPid, string xmlLeaf)
        {
            return _events.Where(e => !e.IsTemplateEvent() && e.Origins.Any(o => o.OriginType == E_EvOriginType.Parameter ? !o.IsDynamic && o.Origin == originPid : o.Origin == xmlLeaf)).ToList();
        }

        /// <summary>
        /// The rules of the grid with a condition on the column, and the rules with a condition on
        /// the project leaf.
        /// </summary>
        internal List<Event> GetEventsByOrigin(string entityModelId, string colKey, string xmlLeaf)
        {
            return _events.Where(e => !e.IsTemplateEvent() && e.Origins.Any(o => o.OriginType == E_EvOriginType.Parameter ? e.EntityID == entityModelId && o.Origin == colKey : o.Origin == xmlLeaf)).ToList();
        }

        internal List<Event> GetEventsByParameterTarget(string pid)
        {
            return _events.Where(e => !e.IsTemplateEvent() && string.IsNullOrEmpty(e.EntityID) && e.Target == pid).ToList();
        }

        #endregion

        #region State

        /// <summary>
        /// Sets the values given by parameter id or project leaf; true when a parameter of the
        /// selected node changed.
        /// </summary>
        internal bool ParameterValuesUpdate(Hashtable values, string selNode)
        {
            bool changed = false;
            foreach (DictionaryEntry entry in values)
            {
                string value = Convert.ToString(entry.Value);
                foreach (Parameter p in _parameters.Where(p => (p.Pid == (string)entry.Key || p.GetAbsolutePath() == (string)entry.Key) && p.Value != value))
                {
                    p.Value = value;
                    changed |= GetNodeIdByParameterId(p.Pid) == selNode;
                }
            }
            return changed;
        }

        /// <summary>
        /// Shows or hides the parameters by id; true when a parameter of the selected node changed.
        /// </summary>
        internal bool UpdateEntityVisibility(List<GUIItemStatus> items, string selNode)
        {
            bool changed = false;
            foreach (GUIItemStatus item in items)
            {
                foreach (Parameter p in _parameters.Where(p => p.Pid == item.Id && p.Visible != item.Visible))
                {
                    p.Visible = item.Visible;
                    changed |= GetNodeIdByParameterId(p.Pid) == selNode;
                }
            }
            return changed;
        }

        /// <summary>
        /// Gives the empty localized-text values their default in the current language (a grid
        /// column marked enum adds the row's number, e.g. "Zone 2") and returns them.
        /// </summary>
        internal IEnumerable<ModelEntity> SetResStringEntitiesValue()
        {
            List<ModelEntity> set = new List<ModelEntity>();
            foreach (ModelEntity entity in GetEntities(ModelEntityType.ResString).Where(e => string.IsNullOrEmpty(e.Value.Trim())))
            {
                entity.Value = entity.Content.GetFixedDefaultValue();
                GridCellEntity cell = entity as GridCellEntity;
                if (cell != null && cell.ResEnum)
                {
                    cell.AddResEnumToValue(GetDynamicNode(cell.NodeId).GetEntityIds().IndexOf(cell.EntityId) + 1);
                }
                set.Add(entity);
            }
            return set;
        }

        internal void UpdateEditorScenarioParameterValue(string value)
        {
            Parameter parameter = GetEditorScenarioParameter();
            if (parameter != null)
            {
                parameter.SetEditorScenarioValue(value);
            }
        }

        internal void ResetEntitiesStatus()
        {
            foreach (ModelEntity entity in GetAllModelEntities())
            {
                entity.ParameterStatus = EntityStatus.Ok;
            }
        }

        /// <summary>
        /// Marks in error the values at the validity item's XPath.
        /// </summary>
        internal void SetLinkedEntitiesStatus(ValidityItem item)
        {
            foreach (ModelEntity entity in GetAllModelEntities().Where(e => e.GetAbsolutePath() == item.AbsolutePath))
            {
                entity.ParameterStatus = EntityStatus.Error;
            }
        }

        /// <summary>
        /// The faults that the formal checks found, as the component's validity.
        /// </summary>
        internal ProjectValidity GetAllFormalErrors(int componentId)
        {
            ProjectValidity validity = new ProjectValidity(componentId);
            validity.ValidityItems.AddRange(GetAllModelEntities().Where(e => e.FormalValidity != null).Select(e => e.FormalValidity));
            return validity;
        }

        /// <summary>
        /// Gives the list texts of tag lists in the current language.
        /// </summary>
        internal void ChangeLanguage()
        {
            foreach (ListContent content in _parameters.Select(p => p.Content).OfType<ListContent>())
            {
                content.ChangeLanguage();
            }
            GetAllDynamicNodes().ForEach(n => n.EntityModel.ChangeLanguage());
        }

        #endregion
    }
}
