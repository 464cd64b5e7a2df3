using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalraVia.Core.Exceptions;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// One action of a node event, read from its &lt;action type="..."/&gt; element.
    /// </summary>
    internal abstract class Action
    {
        protected Action(ActionType actionType)
        {
            ActionType = actionType;
        }

        internal ActionType ActionType { get; private set; }

        /// <summary>
        /// The actions that follow a value (relabel, show or hide a tree node), which are run again
        /// whenever values are set; the others run only on their own event.
        /// </summary>
        internal static bool IsModificationActions(Action action)
        {
            return action.ActionType == ActionType.LabelRefresh || action.ActionType == ActionType.ShowNode || action.ActionType == ActionType.HideNode;
        }

        protected static string GetAttribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }

    /// <summary>
    /// Adds the nodes of a template (templateId) under the node, e.g. one per grid row.
    /// </summary>
    internal class AddNodeAction : Action
    {
        internal AddNodeAction()
            : base(ActionType.AddNode)
        {
        }

        internal AddNodeAction(XmlNode node)
            : this()
        {
            TemplateId = GetAttribute(node, "templateId");
            if (TemplateId == null)
            {
                throw new BTException(string.Format("The attribute {0} is mandatory for action {1}", "templateId", ActionType));
            }
        }

        internal string TemplateId { get; set; }
    }

    /// <summary>
    /// Removes the nodes added for the removed grid rows.
    /// </summary>
    internal class RemoveNodeAction : Action
    {
        internal RemoveNodeAction(XmlNode node)
            : base(ActionType.RemoveNode)
        {
        }
    }

    /// <summary>
    /// Acts on a tree node (treeNodeId, or the nodes added for the row) when the value of a grid
    /// column (columnKey) or parameter (parameterId) passes the test conditionOp/conditionValue;
    /// with no conditionValue every value passes.
    /// </summary>
    internal abstract class TreeNodeAction : Action
    {
        private readonly ConditionOperator _conditionOp;
        private readonly string _conditionValue;

        protected TreeNodeAction(ActionType actionType, XmlNode node, EventType eventType)
            : base(actionType)
        {
            ColumnKey = GetAttribute(node, "columnKey");
            treeNodeId = GetAttribute(node, "treeNodeId");
            parameterId = GetAttribute(node, "parameterId");
            if (eventType == EventType.OnCellValueModified && ColumnKey == null)
            {
                throw new BTException(string.Format("The attribute {0} is mandatory for action {1}", "columnKey", actionType));
            }
            _conditionValue = GetAttribute(node, "conditionValue");
            string op = GetAttribute(node, "conditionOp");
            _conditionOp = op == null ? ConditionOperator.Equal : (ConditionOperator)Enum.Parse(typeof(ConditionOperator), op, true);
        }

        internal string ColumnKey { get; private set; }
        internal string treeNodeId { get; private set; }
        internal string parameterId { get; private set; }

        internal bool TestAction(string value)
        {
            return _conditionValue == null || EventOrigin.Compare(_conditionOp, value, _conditionValue);
        }
    }

    /// <summary>
    /// Gives the tree node the displayed text of the value as its label.
    /// </summary>
    internal class LabelRefreshAction : TreeNodeAction
    {
        internal LabelRefreshAction(XmlNode node, EventType eventType)
            : base(ActionType.LabelRefresh, node, eventType)
        {
        }
    }

    internal class ShowNodeAction : TreeNodeAction
    {
        internal ShowNodeAction(XmlNode node, EventType eventType)
            : base(ActionType.ShowNode, node, eventType)
        {
        }
    }

    internal class HideNodeAction : TreeNodeAction
    {
        internal HideNodeAction(XmlNode node, EventType eventType)
            : base(ActionType.HideNode, node, eventType)
        {
        }
    }

    /// <summary>
    /// Mirrors rows into other grids, written as &lt;externalEntity entityId="..."&gt; with
    /// &lt;linkedColumn internal="key here" external="key there"/&gt; children.
    /// </summary>
    internal abstract class ExternalEntitiesAction : Action
    {
        protected ExternalEntitiesAction(ActionType actionType, XmlNode node)
            : base(actionType)
        {
            ExternalEntities = node.SelectNodes("externalEntity").Cast<XmlNode>().Select(e => new ExternalEntity
            {
                EntityId = GetAttribute(e, "entityId"),
                LinkedColumns = e.SelectNodes("linkedColumn").Cast<XmlNode>().Select(c => new LinkedColumn
                {
                    Internal = GetAttribute(c, "internal"),
                    External = GetAttribute(c, "external")
                }).ToList()
            }).ToList();
        }

        internal List<ExternalEntity> ExternalEntities { get; private set; }
    }

    /// <summary>
    /// Adds to (or removes from) each external grid a row for each row added (removed) here.
    /// </summary>
    internal class AddOrRemoveItemToExternalEntityAction : ExternalEntitiesAction
    {
        internal AddOrRemoveItemToExternalEntityAction(XmlNode node)
            : base(ActionType.AddOrRemoveItemToExternalEntity, node)
        {
        }
    }

    /// <summary>
    /// Copies a changed value into the linked column of the same row of each external grid.
    /// </summary>
    internal class OnChangeValueLinkedColumnAction : ExternalEntitiesAction
    {
        internal OnChangeValueLinkedColumnAction(XmlNode node)
            : base(ActionType.OnChangeValueLinkedColumn, node)
        {
        }
    }

    /// <summary>
    /// A grid (by its entity model id) whose rows follow the rows of another grid.
    /// </summary>
    internal class ExternalEntity
    {
        internal string EntityId { get; set; }
        internal List<LinkedColumn> LinkedColumns { get; set; }
    }

    internal class LinkedColumn
    {
        internal string Internal { get; set; }
        internal string External { get; set; }
    }
}
