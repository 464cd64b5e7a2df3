using System;
using System.Collections.Generic;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// The node events a configuration may handle, by element name under node/events.
    /// </summary>
    internal enum EventType
    {
        Undefined,
        OnStringValueModified,
        OnSetParamValue,
        OnCellValueModified,
        OnAddItem,
        OnRemoveItem,
        OnAddOrRemoveItem
    }

    internal enum ActionType
    {
        Undefined,
        AddNode,
        RemoveNode,
        LabelRefresh,
        AddOrRemoveItemToExternalEntity,
        OnChangeValueLinkedColumn,
        ShowNode,
        HideNode
    }

    /// <summary>
    /// What a node does toward the host's tree and the other grids when one of its events occurs.
    /// </summary>
    internal class NodeEvent
    {
        internal NodeEvent()
        {
            Actions = new List<Action>();
        }

        internal EventType EventType { get; set; }
        internal List<Action> Actions { get; set; }

        /// <summary>
        /// The event type named, in any case; Undefined for any other name.
        /// </summary>
        internal static EventType ParseEventType(string name)
        {
            return Parse(name, EventType.Undefined);
        }

        internal static ActionType ParseActionType(string name)
        {
            return Parse(name, ActionType.Undefined);
        }

        internal void AddAction(Action action)
        {
            Actions.Add(action);
        }

        /// <summary>
        /// A copy with its own action list; the actions themselves are shared.
        /// </summary>
        internal NodeEvent Clone()
        {
            return new NodeEvent { EventType = EventType, Actions = new List<Action>(Actions) };
        }

        internal Action GetActionByType(ActionType actionType)
        {
            return Actions.Find(a => a.ActionType == actionType);
        }

        private static T Parse<T>(string name, T undefined) where T : struct
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (value.ToString().Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return value;
                }
            }
            return undefined;
        }
    }
}
