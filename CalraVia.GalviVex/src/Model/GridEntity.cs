/*
 * Represents one grid row built from a GridEntityModel. The constructor creates one GridCellEntity
 * per column model, gives each the row's item XPath as its data source, and stamps the row's
 * entity type and node id on it. Rows are sorted by Order through Compare and matched by Id, node
 * id and entity type in Equals. Cells are looked up by column tag or key, and a row is written to
 * XML as an item element that carries the id and has one child per cell.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalraVia.GalviVex.Parser;
using CalraVia.Core.Exceptions;

#endregion

namespace CalraVia.GalviVex.Model
{
    /// <summary>A grid entity models a row of a PropertyGridEx scope.</summary>
    internal sealed class GridEntity
    {
        internal int Id { get; set; }
        internal int Rid { get; set; }
        internal int Order { get; set; }
        internal int TabPageId
        {
            get;
            set;
        }
        internal List<GridCellEntity> Entities { get; set; }
        internal string EntityTypeId { get; private set; }
        /// <summary>
        /// This is the nodeid of the manager to wich this grid entity belong
        /// </summary>
        private readonly string _nodeId;
        internal List<string> NonMergeableNodes { get; private set; }
        private readonly string _nodeDataSource;
        private readonly bool _manageTab;

        /// <summary>
        /// Id, Rid and TabPageId start at -1 until the public constructor sets the ids.
        /// </summary>
        private GridEntity(int order)
        {
            Order = order;
            TabPageId = -1;
            Id = -1;
            Rid = -1;
            EntityTypeId = string.Empty;
            _nodeId = string.Empty;
            Entities = new List<GridCellEntity>();
        }

        internal GridEntity(GridEntityModel entityModel, int order, int id, List<GridEntity> otherEntities, bool showMsg, string nodeDataSource, bool manageTab)
            : this(order)
        {
            EntityTypeId = entityModel.Id;
            _nodeId = entityModel.NodeId;
            _nodeDataSource = nodeDataSource;
            _manageTab = manageTab;
            Id = id;
            Rid = id;
            // Cells are created only after _nodeDataSource, _manageTab and Rid are set, since
            // GetDataSource reads all three.
            foreach (GridCellEntityModel gridCellEntityModel in entityModel.ColumnList)
            {
                // The initializer runs after the cell constructor, so the cell's Pid was built
                // from the column model's NodeId while its NodeId field ends up as the row's node
                // id.
                var cell = new GridCellEntity(gridCellEntityModel, Id, otherEntities, showMsg, GetDataSource())
                {EntityTypeId = entityModel.Id, NodeId = _nodeId};

                Entities.Add(cell);
            }
        }

        internal string GetDataSource()
        {
            var itemXPath = DynamicNode.GetItemXPath(_manageTab);
            if (!string.IsNullOrEmpty(_nodeDataSource))
            {
                return string.Format("{0}/{1}[@id={2}]", _nodeDataSource, itemXPath, Rid);
            }
            return itemXPath;
        }

        internal void CreatePluginInstance()
        {
            foreach (GridCellEntity cell in Entities)
                cell.CreatePluginInstance();
        }

        /// <summary>
        /// Orders rows by ascending Order, in the comparison shape that List.Sort accepts.
        /// </summary>
        internal static int Compare(GridEntity d1, GridEntity d2)
        {
            return d1.Order.CompareTo(d2.Order);
        }

        /// <summary>
        /// Returns the first cell whose ColumnTag matches, and throws BTException when none does.
        /// </summary>
        internal GridCellEntity GetEntityByColumnTag(string columTag)
        {
            var cells = Entities.Where(col => col.ColumnTag.Equals(columTag));
            var list = new List<GridCellEntity>(cells);

            if ((list == null) || (list.Count <= 0))
            {
                throw new BTException();
            }
            return list[0];
        }

        internal GridCellEntity GetGridCellEntityByKey(string key)
        {
            return GetGridCellEntityByKey(key, true);
        }
        
        /// <summary>
        /// Returns the first cell with the key; when none matches it either throws or returns null,
        /// depending on throwException.
        /// </summary>
        internal GridCellEntity GetGridCellEntityByKey(string key, bool throwException)
        {
            var cells = Entities.Where(col => col.Key.Equals(key));
            var list = new List<GridCellEntity>(cells);
            
            if (list.Count <= 0)
            {
                if (throwException)
                    throw new BTException("The cell with key " + key + " is not present");
                return null;
            }
            return list[0];
        }

        /// <summary>
        /// The list stays null until the first node is added, and a repeated tag is stored only
        /// once.
        /// </summary>
        internal void AddNonMergeableNode(string nodeTag)
        {
            if (NonMergeableNodes == null)
                NonMergeableNodes = new List<string>();

            if (!NonMergeableNodes.Contains(nodeTag))
                NonMergeableNodes.Add(nodeTag);
        }

        public override bool Equals(object obj)
        {
            var otherGridEntity = obj as GridEntity;
            if (otherGridEntity == null)
            {
                return false;
            }
            // Rows are equal when Id, node id and entity type all match; Order, Rid and cell
            // values are not compared.
            return otherGridEntity.Id == Id && otherGridEntity._nodeId.Equals(_nodeId) && otherGridEntity.EntityTypeId.Equals(EntityTypeId);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return (string.Format("Id={0};Order={1}", Id.ToString(), Order.ToString()));
        }
        /// <summary>
        /// Replaced by ToXmlNode method
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        [Obsolete("Use ToXmlNode method")]
        internal string ToXml(XmlDocument doc)
        {
            XmlNode itemInfoTreeNode = doc.CreateNode(XmlNodeType.Element, "item", null);
            XmlAttribute idAttribute = doc.CreateAttribute("id");
            idAttribute.Value = Id.ToString();
            itemInfoTreeNode.Attributes.Append(idAttribute);
            
            foreach (GridCellEntity gridCellEntity in Entities)
            {
                var node = XMLConfParser.SafeCreateChildNode(itemInfoTreeNode, gridCellEntity.Content.RelativeLeaf);
                node.InnerXml = gridCellEntity.Value;
            }
            return itemInfoTreeNode.OuterXml;
        }

        /// <summary>
        /// Builds an item element with an id attribute and, for each cell, a child at the content's
        /// relative leaf whose InnerXml is the cell value, so the value is parsed as XML markup
        /// rather than escaped as text. The node is created by ownerDocument but not appended to
        /// it.
        /// </summary>
        internal XmlNode ToXmlNode(XmlDocument ownerDocument)
        {
            XmlNode itemInfoTreeNode = ownerDocument.CreateNode(XmlNodeType.Element, "item", null);
            XmlAttribute idAttribute = ownerDocument.CreateAttribute("id");
            idAttribute.Value = Id.ToString();
            itemInfoTreeNode.Attributes.Append(idAttribute);

            foreach (GridCellEntity gridCellEntity in Entities)
            {
                var node = XMLConfParser.SafeCreateChildNode(itemInfoTreeNode, gridCellEntity.Content.RelativeLeaf);
                node.InnerXml = gridCellEntity.Value;
            }
            return itemInfoTreeNode;
        }
    }
}
