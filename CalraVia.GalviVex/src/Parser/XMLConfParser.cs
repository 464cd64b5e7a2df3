/*
 * Reads a project configuration XmlDocument into the in-memory model and writes model changes back
 * into it. Reading dispatches per node: plain property nodes take each non-computed parameter
 * value from its absolute XPath, while dynamic grid nodes turn each item element, optionally
 * grouped under tabPage elements, into a GridEntity and collect OnAddItem requests for the caller
 * to run. Writing either sets single parameter leaves or rebuilds a grid node's item elements from
 * its entities, merging back element children of the previous item that the model does not
 * produce. After a grid write that is neither a modify nor a remove, the nodes depending on it are
 * rewritten in cascade. BTExceptions pass through, and other failures are turned into
 * BTExceptions.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using CalraVia.GalviVex.Gui.DynamicGrid;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;
using CalraVia.Core.Exceptions;
using System;
using System.Text;

namespace CalraVia.GalviVex.Parser
{
    static class XMLConfParser
    {       
        /// <summary>
        /// Fills every node the model returns and concatenates the add-item requests of all dynamic
        /// nodes; the out list is empty, never null, when GetNodes returns null.
        /// </summary>
        internal static void ReadProjectXml(Entities e, XmlDocument projectXml,out List<OnItemAddEventArg> onItemAddEventArgs)
        {
            onItemAddEventArgs = new List<OnItemAddEventArg>();
            List<Node> nodes = e.GetNodes();
           
            if (nodes==null)
                return;
            List<OnItemAddEventArg> localOnItemAddEventArgs;
            foreach (Node node in nodes)
            {               
                ReadNodeContent(node, projectXml, e, out localOnItemAddEventArgs);
                onItemAddEventArgs.AddRange(localOnItemAddEventArgs);
            }
        }

        /// <summary>
        /// Given a node (containing the list of parameters) it tries to read all the parameters
        /// and store their values in the parameters of the node
        /// </summary>
        private static void ReadPrpNodeContent(Entities e, XmlDocument projectXml, Node node)
        {
            try 
	        {	        
                List<Parameter> parameters = e.GetParametersByNode(node.Nid);

                //Read the content of each parameter

                string leafContent;
                
                foreach (Parameter parameter in parameters)
	            {  
                    // Computed parameters are skipped and keep the value they already have; only
                    // the others are read from their absolute path.
                    if (!parameter.IsComputed)
                    {
                        leafContent = ReadLeaf(projectXml, parameter.GetAbsolutePath(), node.IsSCTemplate);
                        // For an SC template the first missing leaf ends the whole node without
                        // error: parameters already read keep their new values and the remaining
                        // ones are left untouched.
                        if (node.IsSCTemplate && leafContent==null)
                            return;//we are not interested in this node
                        parameter.Value = leafContent;
                    }
	            }     
	        }
	        catch (Exception ex)
	        {
                // A BTException passes through unchanged; any other failure becomes a BTException
                // naming only the node id, without the original message.
                if (ex is BTException)
                    throw ex;
		        throw new BTException(String.Format("Unable to retrieve values for node {0}", node.Nid));
	        }         		
        }

        /// <summary>
        /// Replaces the inner markup of the node at XPath leaf with value; a null or empty leaf
        /// does nothing and a missing node raises BTException. Value is parsed as XML markup, so
        /// plain text with '&lt;' or '&amp;' must already be escaped.
        /// </summary>
        internal static void SetLeaf(XmlDocument doc, String leaf, String value)
        {
            try
            {
                if (String.IsNullOrEmpty(leaf))
                    return;
                XmlNode node = doc.SelectSingleNode(leaf);
                if (node == null)
                    throw new BTException("Leaf node not founf: " + leaf);
                node.InnerXml = value;
            }
            catch (Exception ex)
            {
                if (ex is BTException)
                    throw ex;
                throw new BTException(Localize.GetString("err.confXMLParsingError") + "\n" + Localize.GetString("err.exceptionMsg") + ex.Message);
            }
        }

        /// <summary>
        /// Strict variant: a parameter whose path is absent from the document raises BTException
        /// instead of being created.
        /// </summary>
        internal static Boolean WriteParameterValueToXml(XmlDocument projectXml,Parameter parameter)
        {
            return WriteParameterValueToXml(projectXml, parameter, false);
        }
        /// <summary>
        /// Returns false without writing when the document or parameter is null or the parameter
        /// has no absolute path, and true once the value is written.
        /// </summary>
        internal static Boolean WriteParameterValueToXml(XmlDocument projectXml, Parameter parameter, Boolean createIfPathNotExists)
        {
            try
            {
                if (projectXml==null || parameter==null || String.IsNullOrEmpty(parameter.GetAbsolutePath()))
                    return false;
                XmlNode node = projectXml.SelectSingleNode(parameter.GetAbsolutePath());
                if (node == null)
                {
                    if(!createIfPathNotExists)
                        throw new BTException("Leaf node not found: " + parameter.GetAbsolutePath());
                    else
		            {
                        XmlNode dataSourceParentNode=null;
                        // SC parameters are created relative to the document itself, others below
                        // the node found at FatherDataSource.
                        if(!parameter.IsScNode)
                            dataSourceParentNode= projectXml.SelectSingleNode(parameter.FatherDataSource);                       
                        // The created path is DataSource then RelativeLeaf, or RelativeLeaf alone
                        // when DataSource is empty; e.g. DataSource "opts" and RelativeLeaf
                        // "speed" give "opts/speed", and only the steps not already present are
                        // created.
                        node = SafeCreateChildNode(parameter.IsScNode ? projectXml : dataSourceParentNode, String.IsNullOrEmpty(parameter.DataSource) ? parameter.Content.RelativeLeaf : String.Format("{0}/{1}", parameter.DataSource, parameter.Content.RelativeLeaf));
		            }
                }
                node.InnerXml = parameter.Value;
                return true;
            }
            catch (Exception ex)
            {
                if (ex is BTException)
                    throw ex;
                throw new BTException(Localize.GetString("err.confXMLParsingError") + "\n" + Localize.GetString("err.exceptionMsg") + ex.Message);
            }
        }

        /// <summary>
        /// Full rewrite: with no affected entity the action falls back to Init, so every item is
        /// rebuilt and the cascade to dependants runs.
        /// </summary>
        internal static Boolean WriteDynamicNodeToXml(XmlDocument projectXml, DynamicNode dynamicNode, Entities model)
        {
            return WriteDynamicNodeToXml(projectXml, dynamicNode, model, WriteDynAction.NotSpecified, null);
        }

        /// <summary>
        /// Rewrites the items of a grid node in the XML. Init, or any action without an
        /// affectedGridEntity, rebuilds every item or tab page; AddXml and ModifyXml replace only
        /// affectedGridEntity. Afterwards, dependent nodes are written again in cascade.
        /// </summary>
        internal static Boolean WriteDynamicNodeToXml(XmlDocument projectXml, DynamicNode dynamicNode, Entities model, WriteDynAction currWriteDynAction, GridEntity affectedGridEntity)
        {
            try
            {
                // A null document or node, or a node without DataSource, returns false and writes
                // nothing.
                if (projectXml == null || dynamicNode==null || String.IsNullOrEmpty(dynamicNode.DataSource))
                    return false;
                
                XmlNode parentNode = projectXml.SelectSingleNode(dynamicNode.GetDataSource());
                if (parentNode == null)
                {
                    // When the data source element is absent it is created below the node at
                    // FatherDataSource, one element per segment of DataSource.
                    try
                    {
                        XmlNode dataSourceParentNode = projectXml.SelectSingleNode(dynamicNode.FatherDataSource);
                        parentNode = SafeCreateChildNode(dataSourceParentNode, dynamicNode.DataSource);                        
                    }
                    catch (Exception ex)
                    {
                        if (ex is BTException)
                            throw ex;
		                throw new BTException(String.Format("Error generating relative dataSource. Nid:{0}", dynamicNode.Nid));
            		}                                 	
                }
                if (parentNode == null)
                    throw new BTException("DataSource node not found: Nid:" + dynamicNode.Nid);

                XmlNode dsNode = parentNode;
                // Without an affected entity only a full rebuild is possible, so any requested
                // action becomes Init.
                if (affectedGridEntity == null)
                    currWriteDynAction = WriteDynAction.Init;
                // Items of a tabbed node live under tabPage elements, so both layouts are searched
                // in their own place.
                XmlNodeList xmlItems = dynamicNode.ManageTabPages() ? dsNode.SelectNodes("tabPage/item") : dsNode.SelectNodes("item");

                /*store the backup of the items*/
                List<XmlNode> itemsBackup = new List<XmlNode>();
                // Deep clones are taken before anything is removed; they are the only copy of the
                // old items and feed GetItemNodeById, which supplies the element children the
                // model does not produce.
                foreach (XmlNode item in xmlItems)
                    itemsBackup.Add(item.CloneNode(true));

                /*items removing*/
                int oldItemPosition = -1;
                // Init drops every tabPage element, with its items, or every item element; other
                // children of the data source node stay in place.
                if (currWriteDynAction == WriteDynAction.Init)
                {
                    if (dynamicNode.ManageTabPages())
                    {
                        XmlNodeList tabPages = dsNode.SelectNodes("tabPage");
                        foreach (XmlNode pageNd in tabPages)
                            pageNd.ParentNode.RemoveChild(pageNd);
                    }
                    else
                    {
                        XmlNodeList itemList = dsNode.SelectNodes("item");
                        foreach (XmlNode item in itemList)
                            item.ParentNode.RemoveChild(item);
                    }
                }
                else if (dynamicNode.ManageTabPages())
                {
                    /*remove just the affected item, remembering its position*/
                    Boolean removed = false;
                    // oldItemPosition is reset for each page, so after a match it is the
                    // zero-based index of the removed item within its own tabPage.
                    XmlNodeList tabPages = dsNode.SelectNodes("tabPage");
                    foreach (XmlNode pageNd in tabPages)
                    {
                        oldItemPosition = -1;
                        XmlNodeList pageItems = pageNd.SelectNodes("item");
                        foreach (XmlNode item in pageItems)
                        {
                            oldItemPosition++;
                            // Each item is expected to carry a numeric id attribute, compared with
                            // the affected entity's id.
                            if (affectedGridEntity.Id == Int32.Parse(item.Attributes["id"].Value))
                            {
                                item.ParentNode.RemoveChild(item);
                                removed = true;
                                break;
                            }
                        }
                        if (removed)
                            break;
                    }
                }
                else
                {
                    // Same search without tab pages: after a match oldItemPosition is the
                    // zero-based index of the removed item among item elements, e.g. 1 for the
                    // second item.
                    XmlNodeList itemList = dsNode.SelectNodes("item");
                    foreach (XmlNode item in itemList)
                    {
                        oldItemPosition++;
                        if (affectedGridEntity.Id == Int32.Parse(item.Attributes["id"].Value))
                        {
                            item.ParentNode.RemoveChild(item);
                            break;
                        }
                    }
                }

                //create the new nodes
                if (dynamicNode.ManageTabPages())
                {                    
                    // RemoveXml has no case in either switch, so a remove only deletes the
                    // affected item and writes nothing back.
                    switch (currWriteDynAction) { 
                        case WriteDynAction.Init:
                            String tabPageName;
                            // Pages are recreated in sorted order, each filled with its own
                            // entities in sorted order, every new item merged with the backup of
                            // the same id.
                            List<PMTabPage> tblPages = dynamicNode.GetTabPagesSorted();
                            XmlNode currTabPageNode;
                            List<GridEntity> pageEntities;
                            foreach (PMTabPage tabPage in tblPages)
                            {
                                tabPageName = tabPage.Name;
                                currTabPageNode = CreateTabNodeOnDataSourceNode(projectXml, dsNode, tabPageName);
                                pageEntities = dynamicNode.GetAllEntitiesInPageSorted(tabPage.Id);                                
                                foreach (GridEntity entity in pageEntities)
                                    AppendNewItemToFatherNode(currTabPageNode, entity, GetItemNodeById(itemsBackup, entity.Id));
                            }
                            break;

                        case WriteDynAction.AddXml:
                        case WriteDynAction.ModifyXml:
                            /*update just one grid item (can be added or modified)*/
                            Boolean ok = false;
                            List<PMTabPage> tblPages2 = dynamicNode.GetTabPagesSorted();
                            int idxPage=0;
                            // The i-th tabPage element is matched with the i-th page of
                            // GetTabPagesSorted, so the XML page order must follow the model's
                            // sorted page order.
                            XmlNodeList currTabPageNode2 = dsNode.SelectNodes("tabPage");
                            foreach (XmlNode ctp in currTabPageNode2)
                            {                                
                                List<GridEntity> pageEntities2 = dynamicNode.GetAllEntitiesInPageSorted(tblPages2[idxPage].Id);
                                foreach (GridEntity entity in pageEntities2)
                                {
                                    if (entity.Id == affectedGridEntity.Id)
                                    {
                                        // ModifyXml reinserts at oldItemPosition so the item keeps
                                        // its place; AddXml passes -1 and the item goes after the
                                        // last existing item of that page.
                                        if (currWriteDynAction == WriteDynAction.ModifyXml)
                                            AppendNewItemToFatherNode(ctp, entity, GetItemNodeById(itemsBackup, entity.Id), oldItemPosition);
                                        else
                                            AppendNewItemToFatherNode(ctp, entity, GetItemNodeById(itemsBackup, entity.Id));
                                        ok = true;
                                        break;
                                    }
                                }
                                if (ok)
                                    break;
                                else
                                    idxPage++;
                            }
                            
                            break;
                    }
                }
                else
                {
                    switch (currWriteDynAction) { 
                        case WriteDynAction.Init:
                            /*I have to read the parent node and create the children
                            (I cannot create immediately nodes because I have to preserve
                            unknown child types)*/                                             
                            foreach (GridEntity entity in dynamicNode.GetGridEntities(true))                            
                            {                                                    
                                // Each entity is appended after the items written before it, so
                                // the XML order follows the order GetGridEntities returns.
                                AppendNewItemToFatherNode(dsNode, entity, GetItemNodeById(itemsBackup, entity.Id));
                            }                                                             
                            break;

                        case WriteDynAction.AddXml:
                        case WriteDynAction.ModifyXml:
                            // Only the entity whose id equals the affected one is written; if none
                            // matches, nothing is appended.
                            foreach (GridEntity entity in dynamicNode.GetGridEntities(true))
                            {
                                if (entity.Id == affectedGridEntity.Id)
                                {
                                    if (currWriteDynAction == WriteDynAction.ModifyXml)                                    
                                        AppendNewItemToFatherNode(dsNode, entity, GetItemNodeById(itemsBackup, entity.Id), oldItemPosition);                                    
                                    else
                                        AppendNewItemToFatherNode(dsNode, entity, GetItemNodeById(itemsBackup, entity.Id));
                                    break;
                                }                                
                            }
                            break;
                    }
                }

                // Only Init and AddXml reach the cascade; ModifyXml and RemoveXml leave dependant
                // nodes as they are.
                if (currWriteDynAction != WriteDynAction.RemoveXml && currWriteDynAction != WriteDynAction.ModifyXml)
                {
                    //let's manage grid dependencies in cascade
                    List<String> dependenciesNids = model.GetDependantNids(dynamicNode.Nid);
                    foreach (String nid in dependenciesNids)
                    {
                        DynamicNode depDynamicNode = model.GetDynamicNode(nid);
                        if (depDynamicNode!=null)
                        {
                            // For AddXml a dependant is rewritten only when its FatherGridEntityId
                            // equals the affected entity's id, so dependants with no father entity
                            // or another father are skipped; for Init every dependant is
                            // rewritten.
                            if (currWriteDynAction == WriteDynAction.AddXml)
                                if (currWriteDynAction != WriteDynAction.AddXml || String.IsNullOrEmpty(depDynamicNode.FatherGridEntityId))
                                    continue;
                                else                       
                                if (depDynamicNode.FatherGridEntityId != affectedGridEntity.Id.ToString())
                                    continue;                            
                            // The recursive call uses NotSpecified, which rewrites the whole
                            // dependant node and then drives its own cascade.
                            WriteDynamicNodeToXml(projectXml, depDynamicNode, model);
                        }
                        else
                        {
                            // A dependant that is not a grid node is taken as a property template
                            // node and rewritten with path creation enabled; a nid matching
                            // neither kind is ignored.
                            Node prpNodeInstance = model.GetNode(nid);
                            if (prpNodeInstance != null)
                                WritePropTplInstance(projectXml, prpNodeInstance, model);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // A BTException passes through; any other failure is wrapped with the localized
                // parsing error and its message.
                if (ex is BTException)
                    throw ex;
                throw new BTException(Localize.GetString("err.confXMLParsingError") + "\n" + Localize.GetString("err.exceptionMsg") + ex.Message);
            }
        }
        
        /// <summary>
        /// Returns the backup clone whose id attribute equals id as text, or null when the list is
        /// empty or nothing matches, in which case the new item is written without merging. The
        /// comparison is textual, so an attribute "07" does not match 7.
        /// </summary>
        private static XmlNode GetItemNodeById(List<XmlNode> nl, int id)
        {
            String strId = id.ToString();
            if (nl == null || nl.Count == 0 || String.IsNullOrEmpty(strId))
                return null;
            foreach (XmlNode node in nl)            
                if (node != null && node.Attributes != null)
                {
                    XmlAttribute idAttribute = node.Attributes["id"];
                    if (idAttribute!=null && idAttribute.Value != null && idAttribute.Value.Equals(strId))
                        return node;
                }            
            return null;    
        }

        /// <summary>
        /// Writes every parameter of the node, creating missing paths, then rewrites each
        /// dependant: grid nodes in full, other nodes through this same method, so chains of
        /// dependants are followed to their end.
        /// </summary>
        internal static void WritePropTplInstance(XmlDocument projectXml, Node prpNodeInstance, Entities model)
        {
            List<Parameter> parameters = model.GetParametersByNode(prpNodeInstance.Nid);
            foreach (Parameter parameter in parameters)
                WriteParameterValueToXml(projectXml, parameter, true);
            List<String> dependenciesNids = model.GetDependantNids(prpNodeInstance.Nid);
            foreach (String nid in dependenciesNids)
            {
                DynamicNode depDynamicNode = model.GetDynamicNode(nid);
                if (depDynamicNode!=null)
                    WriteDynamicNodeToXml(projectXml, depDynamicNode, model);
                else
                    WritePropTplInstance(projectXml, model.GetNode(nid), model);
            }
        }

        /// <summary>
        /// Position -1 places the item after the last existing item.
        /// </summary>
        private static void AppendNewItemToFatherNode(XmlNode fatherNodeOfItem, GridEntity gridEntity, XmlNode previousCompleteNode)
        {
            AppendNewItemToFatherNode(fatherNodeOfItem,gridEntity,previousCompleteNode,-1);
        }

        /// <summary>
        /// Builds the item element from the entity, merges in the backup's extra children, then
        /// inserts it among the father's children at a zero-based position counted over item
        /// elements only.
        /// </summary>
        private static void AppendNewItemToFatherNode(XmlNode fatherNodeOfItem, GridEntity gridEntity, XmlNode previousCompleteNode, Int32 itemPosition)
        {
            Console.WriteLine("[XmlConfParser][AppendNewItemToFatherNode] start at {0}", DateTime.Now);

            XmlNode itemNode = gridEntity.ToXmlNode(fatherNodeOfItem.OwnerDocument);

            //here I have the new item node with only the GUI known values,
            //I merge it with the previous one (if exists) to retrieve the unknown values.
            //The rule is the following:
            //- known values (as "value") have the precedence
            //- unknown values (child nodes of the previous node that are not known by this gui release) 
            //                  will be added as children of item node
            //- unknown attributes (as for the freeze "locked" attribute) will only be retrieved by the 
            //                      previous node and will not be added to the new one (since the gui
            //                      is not aware of them, so it will not use them)
            XmlNode mergedItemNode = MergeNodes(itemNode, previousCompleteNode, gridEntity.NonMergeableNodes);

            //To preserve attribute order, I cannot find another solution
            //the moment I add an empty node (appendChild(nodename)) all my attributes are moved after the freeze
            //attribute (if exists) and because of this I cannot find the previousItemNode through its attributes
            XmlNodeList childRowList = fatherNodeOfItem.SelectNodes("item");
            // rowCount counts item children only; comments, whitespace and other elements are
            // ignored for positioning.
            int rowCount = childRowList == null ? 0 : childRowList.Count;
            if (itemPosition == -1)
                itemPosition = rowCount;
            int currPos = 0;
            Boolean added=false;
            StringBuilder sbNewXml = new StringBuilder();
            try
            {
                foreach (XmlNode xmlNd in fatherNodeOfItem.ChildNodes)
                {
                    // Example: items A, B, C with itemPosition 1 give A, new, B, C; non-item nodes
                    // keep their place relative to the items around them.
                    if (currPos == itemPosition && xmlNd.Name=="item")
                    {
                        sbNewXml.Append(mergedItemNode.OuterXml);
                        added = true;
                    }
                    sbNewXml.Append(xmlNd.OuterXml);
                    // When itemPosition is past the last index, e.g. 3 with three items, the new
                    // item is written right after the last item and before any trailing non-item
                    // nodes.
                    if (currPos == rowCount - 1 && xmlNd.Name == "item" && !added)
                    {
                        sbNewXml.Append(mergedItemNode.OuterXml);
                        added = true;
                    }
                    if (xmlNd.Name == "item")
                        currPos++;
                }
                // With no item children at all the new item is written at the very end.
                if (!added)
                    sbNewXml.Append(mergedItemNode.OuterXml);
                // Assigning InnerXml reparses the rebuilt string, so all children of the father
                // are replaced by newly parsed nodes; references to the old children no longer
                // point into the document.
                fatherNodeOfItem.InnerXml = sbNewXml.ToString();  
            }
            finally
            {
                sbNewXml=null;
            }

            Console.WriteLine("[XmlConfParser][AppendNewItemToFatherNode] end at {0}", DateTime.Now);
        }

        /// <summary>
        /// Merge with no excluded paths.
        /// </summary>
        private static XmlNode MergeNodes(XmlNode baseNode,XmlNode completeNode)
        {
            List<String> nonMergeableNodesList = new List<string>();
            return MergeNodes(baseNode, completeNode,nonMergeableNodesList);
        }

        /// <summary>
        /// Adds to baseNode every element path of completeNode that baseNode lacks, except paths
        /// listed in nonMergeableNodes, and returns baseNode itself; existing values in baseNode
        /// always win.
        /// </summary>
        private static XmlNode MergeNodes(XmlNode baseNode, XmlNode completeNode, List<String> nonMergeableNodes)
        {
            // Without a previous node the freshly built item is returned unchanged.
            if (completeNode == null)
                return baseNode;
            Dictionary<String, XmlNode> xmlTree = ScanXmlNodeChildren(completeNode, null);
            XmlNode currentSubtree;
            Boolean itemAdded;
            foreach (var item in xmlTree)
            {
                // Keys are paths relative to the item, so they are looked up relative to baseNode.
                currentSubtree = baseNode.SelectSingleNode(item.Key);               
                if (currentSubtree == null)
                {
                    itemAdded = true;//let's try with the new one
                    if (nonMergeableNodes != null && nonMergeableNodes.Count > 0)
                    {
                        foreach (String nonMergeableXPath in nonMergeableNodes)
                            if (item.Key == nonMergeableXPath)
                            {
                                itemAdded = false;
                                break;
                            }
                    }
                    // Example: the old item has <ext><a/></ext> and the new one lacks ext; keys
                    // are "ext" and "ext/a", "ext" is appended with its whole subtree, and "ext/a"
                    // is then found and not added twice. AppendChild moves the node out of
                    // completeNode, so the backup clone loses it.
                    if (itemAdded)
                        SafeAppendChild(baseNode, item.Key, item.Value);                    
                }
            }
            return baseNode;
        }

        /// <summary>
        /// Maps the relative path of every element descendant of n, built from element names, to
        /// the first element found at that path. A second sibling with the same name, e.g. another
        /// &lt;v&gt; under the same parent, is not stored, though its descendants are still scanned
        /// and may add paths not seen yet.
        /// </summary>
        private static Dictionary<String, XmlNode> ScanXmlNodeChildren(XmlNode n, String baseXPath)
        {
            try
            {
                Dictionary<String, XmlNode> xmlTree = new Dictionary<string, XmlNode>();
                foreach (XmlNode node in n.ChildNodes)                
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        String name = node.Name;
                        String xpath = String.IsNullOrEmpty(baseXPath) ? name : baseXPath + "/" + name;
                        if (!xmlTree.ContainsKey(xpath))
                            xmlTree.Add(xpath, node);
                        Dictionary<String, XmlNode> children = ScanXmlNodeChildren(node, xpath);
                        foreach (var item in children)
                            if (!xmlTree.ContainsKey(item.Key))
                                xmlTree.Add(item.Key, item.Value);                                                            
                    }                                                       
                return xmlTree;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a BTException carrying the original as inner
                // exception.
                throw new BTException("Unable scanning xml node children", ex);               
            }
        }

        /// <summary>
        /// Works on the serialized item: element children of previousItemNode whose names are not
        /// in childNodeNamesManagedByMe are spliced in front of the closing item tag. Example:
        /// managed names ["value"] and old children &lt;value/&gt; and &lt;note/&gt; turn
        /// "&lt;item&gt;...&lt;/item&gt;" into "&lt;item&gt;...&lt;note/&gt;&lt;/item&gt;".
        /// </summary>
        private static String CompleteItemXmlWithUnknownInfos(XmlNode previousItemNode,String gridEntityXml,List<String> childNodeNamesManagedByMe)
        {
            //If null, no values have been read or saved
            if (previousItemNode == null)
                return gridEntityXml;
            //we retieve all the childs of previousItemNode and we save them (except the nodes managed by the GUI and the one in "childNodeNamesManagedByMe)
            XmlNodeList nl = previousItemNode.ChildNodes;
            String childValues=String.Empty;
            foreach (XmlNode node in nl)            
                if (node.NodeType==XmlNodeType.Element && !childNodeNamesManagedByMe.Contains(node.Name))
                    childValues += node.OuterXml;
            // String.Replace acts on every "</item>" in the string, not only the outermost one.
            return gridEntityXml.Replace("</item>", childValues+"</item>");            
        }

        /// <summary>
        /// Lists the distinct element names directly under the root of gridEntityXml; malformed XML
        /// or a missing root yields an empty list rather than an exception.
        /// </summary>
        private static List<String> GetChildNodeNames(String gridEntityXml)
        {
            List<String> ris = new List<string>();
         
            XmlDocument itemXmlDocument = new XmlDocument();
            try
            {
                itemXmlDocument.LoadXml(gridEntityXml);
            }
            catch (Exception)
            {
                return ris;
            }
            if (itemXmlDocument.DocumentElement == null)
                return ris;
            foreach (XmlNode node in itemXmlDocument.DocumentElement.ChildNodes)                
                //We take just elements (not comments of text nodes, we are full with spaces, \n and so on)
                if (node.NodeType==XmlNodeType.Element && !ris.Contains(node.Name))
                    ris.Add(node.Name);
            return ris;
        }

        /// <summary>
        /// Appends a &lt;tabPage&gt; element with a name attribute as the last child of
        /// dataSourceNode and returns it so the caller can fill it with that page's items.
        /// </summary>
        private static XmlNode CreateTabNodeOnDataSourceNode(XmlDocument prj, XmlNode dataSourceNode, String tabPageName)
	    {
            XmlNode tabPageNode = prj.CreateNode(XmlNodeType.Element, "tabPage", null);
            XmlAttribute nameAttr = prj.CreateAttribute("name");
            nameAttr.Value = tabPageName;
            tabPageNode.Attributes.Append(nameAttr);
            dataSourceNode.AppendChild(tabPageNode);
            return tabPageNode;                        
        }

        /// <summary>
        /// Detaches the item element of each id, located through GetItemDataSource; a null or empty
        /// id list does nothing, and no dependant node is touched.
        /// </summary>
        internal static void RemoveEntities(XmlDocument projectXml,DynamicNode dynamicNode, List<Int32> ids)
        {
            if (ids == null || ids.Count==0)
                return;
            XmlNode rootDataSourceNode = projectXml.SelectSingleNode(dynamicNode.GetDataSource());
            foreach (int id in ids)
            {
                //example of relative path /ronmacro/item[@id='1234']
                XmlNode itemNode = projectXml.SelectSingleNode(dynamicNode.GetItemDataSource(id.ToString()));
                itemNode.ParentNode.RemoveChild(itemNode);                
            }
        }


        /// <summary>
        /// The out list is always created first, so it is empty rather than null when the node has
        /// no pages or items.
        /// </summary>
        internal static void ReadDynamicNodeContent(XmlDocument projectXml,DynamicNode dnode, out List<OnItemAddEventArg> onItemAddEventArgs)
        {
            onItemAddEventArgs = new List<OnItemAddEventArg>();
            if (dnode.ManageTabPages())
            {
                String xPath = String.Format("{0}/{1}", dnode.GetDataSource(), "tabPage");
                XmlNodeList xmlEntities = projectXml.SelectNodes(xPath);

                if (xmlEntities == null || xmlEntities.Count == 0)
                    return;

                XmlNodeList entityChildren;
                PMTabPage tabPageNode;

                foreach (XmlNode xmlEntity in xmlEntities)
                {
                    // Each tabPage element becomes a page with the node's next tab id and order,
                    // and the page is added before its items are parsed so they can carry its id.
                    tabPageNode = ParseTabPageNode(xmlEntity, dnode.GetNextTabId(), dnode.GetNextTabOrder());
                    dnode.AddTabPage(tabPageNode);

                    entityChildren = xmlEntity.SelectNodes("item");
                    if (entityChildren != null && entityChildren.Count!=0)
			        {
			             //let's act at the same way of when the user add an item so that the entities
                        //will easily contain a unique ("not already used") id.
                        foreach (XmlNode entityChild in entityChildren)
                        {                                                        
                            OnItemAddEventArg onItemAddEventArg;
                            CreateGridEntityFromXmlNode(dnode,entityChild, tabPageNode.Id,out onItemAddEventArg,projectXml);                            
                            if (onItemAddEventArg != null)
                                onItemAddEventArgs.Add(onItemAddEventArg);                                                        
                        }
			        }
                }
            }
            else
            { 
                String xPath = String.Format("{0}/{1}",dnode.GetDataSource(),"item");
                XmlNodeList xmlEntities = projectXml.SelectNodes(xPath);
                if (xmlEntities == null || xmlEntities.Count==0)
                    return;
                // Without tab pages every item sits directly under the data source and gets no tab
                // id.
                foreach (XmlNode xmlEntity in xmlEntities)
                {                    
                    OnItemAddEventArg onItemAddEventArg;
                    CreateGridEntityFromXmlNode(dnode, xmlEntity, null,out onItemAddEventArg,projectXml);
                    if (onItemAddEventArg != null)
                        onItemAddEventArgs.Add(onItemAddEventArg);                                                                                                  
                }
            }            
        }
        private static void CreateGridEntityFromXmlNode(DynamicNode dynamicNode,XmlNode itemNode, Nullable<int> tabId, out OnItemAddEventArg onItemAddEventArg,XmlDocument projectXml)
        {
                //Let's parse the grid node and create the GridEntity instance typed with the contained values
                onItemAddEventArg = null;
                // Each entity is parsed against the entities already added; AddEntity below must
                // run before the next item is parsed so GetNextEntityOrder and the other-entities
                // list include it.
                GridEntity gridEntity = ParseGridEntity(dynamicNode.EntityModel,itemNode, 
                    dynamicNode.GetNextEntityOrder(), dynamicNode.GetGridEntities(true), projectXml,dynamicNode.GetDataSource(),dynamicNode.ManageTabPages());
                if (tabId.HasValue)
                    gridEntity.TabPageId = tabId.Value;
                dynamicNode.AddEntity(gridEntity);           
                // Only a node with an OnAddItem event yields an event arg; otherwise the out value
                // stays null and callers skip it.
                NodeEvent onAddNodeEvent = dynamicNode.GetEventByType(EventType.OnAddItem);
                if (onAddNodeEvent != null)
                {
                    //the add-item cascade request is returned to the caller
                    //(there is a dependency to the UI components so I cannot manage it here)
                    onItemAddEventArg = new OnItemAddEventArg(){ EntityId = gridEntity.Id.ToString(),                           
                                                                NodeEvent =  dynamicNode.GetEventByType(EventType.OnAddItem),
                                                                TheNode = dynamicNode};
                }
        }



        private static GridEntity ParseGridEntity(GridEntityModel model, XmlNode itemNode, int order, List<GridEntity> otherEntities, XmlDocument projectXml, string nodeDataSource, bool manageTabs)
        {
            // Return a grid entity parsed from the XmlNode of projectXml and the order.
            // If the "id" attribute is missing a new rid is generated.
            int id = GetIdFromXmlNode(itemNode);

            // Each cell of the new entity corresponds to one column of the model and is filled
            // below from the item element.
            GridEntity gridEntity = new GridEntity(model, order, id, otherEntities, false, nodeDataSource, manageTabs);


            // Foreach columns register its id and value in the struct
            for (int i = 0; i < gridEntity.Entities.Count; i++)
            {
                GridCellEntity cell = gridEntity.Entities[i];
                // Cell leaves are relative to the item element, not to the document.
                XmlNode leaf = itemNode.SelectSingleNode(cell.Content.RelativeLeaf);
                String value;
                if (leaf == null)
                {
                    //the configuration xml does not contain the leaf, let's manage it.
                    value = cell.Content.GetDefaultValue(otherEntities);                    
                }
                else                
                    value = leaf.InnerXml;
                cell.Value = value;
                // Pid links each cell to its row through the entity id in text form.
                cell.Pid = gridEntity.Id.ToString();
            }
            

            return gridEntity;
        }

        private static int GetIdFromXmlNode(XmlNode node)
        {
            String idStr;
            int idNum;
            // A null node gets a generated rid, which must itself parse as Int32.
            if (node == null)
            {
                //let's generate a rid for this item
                //I cannot include all the properties
                idStr = DynamicGridUtility.GetNextRid();
                if (!Int32.TryParse(idStr, out idNum)) 
                    //just in case i decide to change generation date time
                    throw new BTException(String.Format("The generated rid '{0}' has to be numeric!", idStr));
            }
            else
            { 
                XmlAttribute att = node.Attributes["id"];
                // A missing id attribute gets a fresh rid, while a present but non-numeric one
                // such as "12a" raises BTException rather than being replaced.
                idStr = att == null ? DynamicGridUtility.GetNextRid() : att.Value;                
                if (!Int32.TryParse(idStr, out idNum))
                    throw new BTException(String.Format("The node '{0}' has to contain a numeric {1} value!", node.Name, "id"));   
            }
            return idNum;
        }

        /// <summary>
        /// The name attribute is mandatory; id and order come from the caller, which takes them
        /// from the node's next tab id and order.
        /// </summary>
        private static PMTabPage ParseTabPageNode(XmlNode node,int id,int order)
        {
            String nameAtt = "name";
            if (node.Attributes[nameAtt] == null)
                throw new BTException(String.Format(Localize.GetString("err.AttributeMandatory"), nameAtt));
            string tabName = node.Attributes[nameAtt].Value;            
            return new PMTabPage(id, tabName,order);
        }

        /// <summary>
        /// Strict read: a missing leaf raises BTException.
        /// </summary>
        internal static String ReadLeaf(XmlDocument projectXml, string leaf)
        {
            return ReadLeaf(projectXml,leaf,false);
        }

        /// <summary>
        /// Returns the trimmed inner markup of the node at XPath leaf; a missing node gives null
        /// for SC templates and a BTException otherwise.
        /// </summary>
        private static String ReadLeaf(XmlDocument projectXml, string leaf,Boolean isSCTemplate)
        {

            XmlNode node = null;
            try
            {
                node = projectXml.SelectSingleNode(leaf);
                if (node == null)
                {
			        if(isSCTemplate)
				        return null;//a missing leaf is not an error for SC templates
			        else
				        throw new BTException(String.Format(Localize.GetString("err.XmlParsingError.NoLeaf"),leaf));                    
                }
                return node.InnerXml.Trim();
            }
            catch (Exception ex)
            {
                if (ex is BTException)
                    throw ex;
                throw new BTException(Localize.GetString("err.confXMLParsingError") + "\n" + Localize.GetString("err.exceptionMsg") + ex.Message);
            }
            finally
            {
                node = null;
            }
        }

        //crea un nodo nel caso non esista
        internal static XmlNode SafeCreateChildNode(XmlNode father, String xPath)
        {
            // Walks xPath one name at a time, reusing existing children and creating missing ones,
            // and returns the node of the last step; e.g. "a/b/c" ensures a, a/b and a/b/c below
            // father. Each step is looked up with SelectSingleNode, so segments are plain element
            // names.
            String[] xPathParts = xPath.Split('/');
            String nextChildTagName = xPathParts[0];
            XmlNode nextChildNode = SafeCreateChild(father, nextChildTagName);            
            if (xPathParts.Length == 1)            
                return nextChildNode;
            
            // Strips the first name and its slash, so "a/b/c" continues as "b/c" below the node
            // for a.
            xPath = xPath.Substring(nextChildTagName.Length + 1);
            return SafeCreateChildNode(nextChildNode, xPath);
        }

        private static XmlNode SafeCreateChild(XmlNode father, String name)
        {
            XmlNode child = father.SelectSingleNode(name);
            if (child == null)
            {
                // New elements are created without a namespace and appended as the last child.
                child = father.OwnerDocument.CreateNode(XmlNodeType.Element, name, "");
                father.AppendChild(child);
            }
            return child;
        }

        /// <summary>
        /// Creates every step but the last like SafeCreateChildNode; the last segment only marks
        /// the end, and child is appended under its own name, e.g. "ext/a" ensures ext and appends
        /// child below it.
        /// </summary>
        private static void SafeAppendChild(XmlNode father, String xPath, XmlNode child)
        {
            String[] xPathParts = xPath.Split('/');
            if (xPathParts.Length == 1)
            { 
                father.AppendChild(child);
                return;
            }
            String nextChildTagName = xPathParts[0];
            XmlNode nextChildNode = SafeCreateChild(father, nextChildTagName);
            xPath = xPath.Substring(nextChildTagName.Length + 1);
            SafeAppendChild(nextChildNode, xPath, child);
        }

        /// <summary>
        /// Dispatches on the runtime type: dynamic nodes return the add-item requests of their
        /// items, while property nodes return an empty list after their parameters are read.
        /// </summary>
        internal static void ReadNodeContent(Node node, XmlDocument projectXml, Entities modelInstance, out List<OnItemAddEventArg> onItemAddEventArgs)
        {
            if (node is DynamicNode)
            {
                DynamicNode dynamicNode = node as DynamicNode;
                ReadDynamicNodeContent(projectXml, dynamicNode, out onItemAddEventArgs);
                return;
            }
            onItemAddEventArgs = new List<OnItemAddEventArg>();
            ReadPrpNodeContent(modelInstance, projectXml, node);
        }
    }    
}
