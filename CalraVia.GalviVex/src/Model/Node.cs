/*
 * Describes a tree node with a view mode, a status, data sources and a table of events keyed by
 * event type. CloneNode produces a copy with a fresh node id, the given template id and father
 * data source, a new empty status of the same kind, and a clone of each event. GetClonedExpression
 * rewrites expressions so that references to old parameter ids point to new ones. GetDataSource
 * combines the father and own data sources into one path.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections;
using CalraVia.Core.Misc;

#endregion

namespace CalraVia.GalviVex.Model
{
    /// <summary>A node models: allHome, dynamichome, Int.Master class.</summary>
    internal class Node
    {
        /// <summary>
        /// Keyed by EventType with a NodeEvent value; AddEvent keeps only the first event added for
        /// each type.
        /// </summary>
        internal Hashtable HtNodeEvents;
        internal NodeViewMode Mode { get; set; }
        internal string Nid { get; set; }
        internal StatusInformations Status { get; set; }
        internal string FatherDataSource { get; set; }
        internal string DataSource { get; set; }
        internal bool IsDynamicallyGenerated { get; set; }
        internal string FatherGridEntityId { get; set; }
        internal string FatherNodeId { get; set; }
        internal string Tid { get; set; }
        /*System controller settings info*/
        internal bool IsSCTemplate { get; set; }
        /*if true this node is a
        System Controller settings node*/
        internal string LeafSC { get; set; }
        /*if it is a SC template this
         data hold the leaf to be modified*/
        internal string ValueSC { get; set; }
        /*if it is a SC template this data hold
         the vale that modify the leaf*/
        internal Node()
        {
            Tid = null;
            Nid = null;
            Mode = NodeViewMode.PropertyGrid;
            Status = new PgStatusInformation();
            HtNodeEvents = new Hashtable();
            IsDynamicallyGenerated = false;
            FatherGridEntityId = null;
            FatherNodeId = null;
        }

        internal void AddEvent(NodeEvent nodeEvent)
        {
            if (!HtNodeEvents.ContainsKey(nodeEvent.EventType))
            {
                HtNodeEvents.Add(nodeEvent.EventType, nodeEvent);
            }
        }

        /// <summary>
        /// Returns null when no event of that type is registered.
        /// </summary>
        internal NodeEvent GetEventByType(EventType eventType)
        {
            if (HtNodeEvents.ContainsKey(eventType))
            {
                return (NodeEvent) HtNodeEvents[eventType];
            }
            return null;
        }

        internal void ResetStatus()
        {   
            Status.Reset();
        }

        /// <summary>
        /// The clone's status is a fresh instance of the original's kind rather than a copy of its
        /// state, with GridStatusInformation checked first; any other kind leaves the constructor's
        /// PgStatusInformation. IsDynamicallyGenerated, FatherGridEntityId and FatherNodeId keep
        /// their constructor defaults.
        /// </summary>
        internal virtual Node CloneNode(IDGenerator nidGenerator, IDGenerator eidGenerator, string tid, string fatherDataSource)
        {
            var clonedNode = new Node
                                 {
                                     Nid = nidGenerator.GetNextId(Nid),
                                     Mode = Mode,
                                     DataSource = DataSource,
                                     FatherDataSource = fatherDataSource,
                                     Tid = tid,
                                     LeafSC = LeafSC,
                                     ValueSC = ValueSC,
                                     IsSCTemplate = IsSCTemplate
                                 };

            if (Status is GridStatusInformation)
            {
                clonedNode.Status = new GridStatusInformation();
            }
            else if (Status is PgStatusInformation)
            {
                clonedNode.Status = new PgStatusInformation();
            }
            foreach (NodeEvent htNodeEvent in HtNodeEvents.Values)
            {
                NodeEvent clonedNodeEvent = htNodeEvent.Clone();
                clonedNode.AddEvent(clonedNodeEvent);
            }
            return clonedNode;
        }

        internal static string GetClonedExpression(string initialString, Dictionary<string, string> oldPidNewPid)
        {
            return GetClonedExpression(initialString, oldPidNewPid, false);
        }

        /// <summary>
        /// With simpleSubstitution the whole string is swapped only if it is itself a key.
        /// Otherwise each pair is applied in turn to the running result: an exact match replaces
        /// the whole string, and otherwise every "[old]" becomes "[new]", e.g. {"n1.4.k" →
        /// "n2.7.k"} turns "[n1.4.k]+1" into "[n2.7.k]+1".
        /// </summary>
        internal static string GetClonedExpression(string initialString, Dictionary<string, string> oldPidNewPid, bool simpleSubstitution)
        {
            string returnString = initialString;
            if(simpleSubstitution)
            {
                if(oldPidNewPid.ContainsKey(returnString))
                {
                    returnString = oldPidNewPid[returnString];
                }
                return returnString;
            }

            foreach (var pair in oldPidNewPid)
            {
                if (returnString != null)
                {
                    if (returnString.Equals(pair.Key))
                    {
                        returnString = pair.Value;
                    }
                    else
                    {
                        var strToBeReplaced = string.Format("[{0}]", pair.Key);
                        // Only bracketed references are replaced, so a pid that appears without
                        // brackets inside a longer expression is left as it is.
                        if (returnString.Contains(strToBeReplaced))
                        {
                            var replacementStr = string.Format("[{0}]", pair.Value);
                            returnString = returnString.Replace(strToBeReplaced, replacementStr);
                        }
                    }
                }
            }
            return returnString;
        }

        /// <summary>
        /// returns the dataSource of the node combining the dataSource and fatherDataSource
        /// </summary>
        /// <returns></returns>
        internal string GetDataSource()
        {
            // With both set the result is "father/source"; with only the father set, the father
            // alone; otherwise DataSource, which may be null or empty.
            if (!string.IsNullOrEmpty(FatherDataSource) && !string.IsNullOrEmpty(DataSource))
            {
                return string.Format("{0}/{1}", FatherDataSource, DataSource);
            }
            /*the case in wich father is null (we are in controller) will never be called*/
            if (!string.IsNullOrEmpty(FatherDataSource))
            {
                return FatherDataSource;
            }
            return DataSource;        
        }

        internal List<NodeEvent> GetModificationNodeEvents()
        {
            // The list always holds three entries in this order, with null for any event type the
            // node lacks.
            var nodeEvents = new List<NodeEvent>();
            var onStringValueModifiedEvent = GetEventByType(EventType.OnStringValueModified);
            var onSetParamValueEvent = GetEventByType(EventType.OnSetParamValue);
            var onCellValueModifiedEvent = GetEventByType(EventType.OnCellValueModified);
            nodeEvents.Add(onStringValueModifiedEvent);
            nodeEvents.Add(onSetParamValueEvent);
            nodeEvents.Add(onCellValueModifiedEvent);
            return nodeEvents;
        }
    }
}
