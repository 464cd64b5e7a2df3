/*
 * Builds the parameters model, an Entities instance plus an image container, from an XML
 * configuration document. ParseXMLParametersFile is the entry point and runs in a fixed order: it
 * loads plugin definitions into GalviVexUtility.PluginsHelper, then parses nodes with their
 * categories and parameters, or one fallback node "1" when the document has no nodes/node
 * elements. It then groups parameters by leaf, parses templates, links children to their fathers,
 * reads events and images. Helpers turn XML attributes and child elements into model objects and
 * raise BTException when mandatory data is missing. Many helpers catch other exceptions and
 * rethrow them as BTException. GetContent is shared by static parameters and dynamic grid columns,
 * and its isDynEntityCol flag selects how default values are read. InitRootNodeParameters
 * separately reads root-level flags from the same kind of document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.Utility;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.Plugins.Common.Reflection;
using CalraVia.Core.Utils;
using Action = CalraVia.GalviVex.Model.Action;

namespace CalraVia.GalviVex.Parser
{
	/// <summary>
	/// Has only static members and no instance state, but parsing writes process-wide state to
	/// GalviVexUtility.PluginsHelper and to Event.MaxCycle.
	/// </summary>
	internal class XMLParametersParser
	{
		/// <summary>
		/// XPath relative to the document element. InitRootNodeParameters uses the same path to set
		/// linkedToBTTree, so that flag and ParseNodes agree on whether the document declares
		/// nodes.
		/// </summary>
		private const string _nodesXPath	= "nodes/node";
		#region Xml names
		//GenericAttributeNames
		private const string _xmlAttributesTag									= "tag";
		/// <summary>
		/// Attribute names below are looked up on whichever element is being parsed: a category, a
		/// parameter, a grid column or an entity.
		/// </summary>
		private const string _xmlAttributesTagcom								= "tagCom";
		
		private const string _xmlAttributesRegExp								= "regExp";
		private const string _xmlAttributesRegExpMsg							= "regExpMsg";
		
		//categories
		private const string _xmlAttributesVisible								= "visible";

		//Node
		private const string _xmlAttributesApplystyle							= "applyStyle";
		/// <summary>
		/// Root-element flags, read only by InitRootNodeParameters.
		/// </summary>
		private const string _xmlAttributesCanreordertabs						= "canReorderTabs";
		private const string _xmlAttributesShowhelp								= "showHelp";
		private const string _xmlAttributesUpdatable							= "updatable";
		private const string _xmlAttributesFilterable							= "filterable";
		private const string _xmlAttributesLocalize								= "localize";

		//DynamicNodes
		private const string _xmlDynamicnodesIsItemManagerVisible				= "isItemManagerVisible";
		/// <summary>
		/// Attributes of the style/editing element of a grid node, read by ParseEditing.
		/// </summary>
		private const string _xmlDynamicnodesAllowaddremoveitem					= "allowAddOrRemoveItem";
		//dynamicNodesColumns
		private const string _xmlAttributesResEnum								= "enum";
		/// <summary>
		/// Column attributes for dynamic grid nodes. The "key" name is also used for the key of a
		/// Single-mode default-value column, and the "type" name is also used for the type
		/// attribute of a node action.
		/// </summary>
		private const string _xmlAttributesWidthtype							= "widthType";
		private const string _xmlAttributesWidth								= "width";
		private const string _xmlAttributesEncrypt								= "encrypt";
		private const string _xmlDynamicnodesColumnsKey							= "key"; 
		private const string _xmlDynamicnodesColumnsType						= "type";
		private const string _xmlDynamicnodesColumnsLeaf						= "leaf";

		//parameters
		private const string _xmlAttributesDynamicContent						= "dynamicContent";


		// events
		private const string _eventAttributeId									= "id";
		/// <summary>
		/// Attribute names on each event element under event-declarations.
		/// </summary>
		private const string _eventAttributePriority							= "priority";
		private const string _eventAttributeOrigin								= "origin";
		private const string _eventAttributeDynamic								= "dynamic";
		private const string _eventAttributeTarget								= "target";
		private const string _eventAttributeRecursive							= "recursive";
		private const string _eventAttributeConditionOp							= "conditionOp";
		private const string _eventAttributeConditionValue						= "conditionValue";
		private const string _eventAttributeTargetValue							= "targetValue";
		private const string _eventAttributeTargetLocalize						= "targetLocalize";
		private const string _eventAttributeEntityId							= "entityId";
		private const string _eventAttributeEventStart							= "startMode";
		private const string _eventAttributeTemplateId							= "templateId";

		// events ORIGIN PATH
		private const string _pathOriginNodes									= "origins/origin";
		/// <summary>
		/// These names are child elements of each origins/origin element and are read through
		/// InnerText, not as attributes. The event-level conditionOp and conditionValue above are
		/// attributes or elements of the event itself.
		/// </summary>
		private const string _xmlTagOrigin_Type									= "type";
		private const string _xmlTagOrigin_Origin								= "leaf";
		private const string _xmlTagOrigin_ConditionOp							= "conditionOp";
		private const string _xmlTagOrigin_ConditionValue						= "conditionValue";
		private const string _xmlTagOrigin_Operator								= "operator";

		#endregion

		#region Parameters parser

		/// <summary>
		/// Parse the parameters XML file reading the full data configured in it 
		/// to create the parameters model instance
		/// </summary>
		/// <param name="e">referring to the entities instance</param>
		/// <param name="imageContainer">the container of the list of images in use</param>
		/// <param name="confXml">the XmlDocument of the configuration file</param>
		/// <param name="exchangeFolder">the folder containing the xml file in use</param>
		/// <param name="linkedToBTTree">to specify if the number of nodes is fixed</param>
		internal static void ParseXMLParametersFile(Entities e, PGImagesContainer imageContainer, XmlDocument confXml, string exchangeFolder, bool linkedToBTTree, bool localizeTag)
		{
			// The steps must run in this order. Categories and parameters have to be in e before
			// grouping, hierarchy linking and dictionary filling. Plugins have to be loaded before
			// any plugin parameter is parsed.
			try
			{
				// All top-level sections (nodes, Templates, event-declarations, images, plugins)
				// are looked up relative to this element.
				XmlNode rootNode = confXml.DocumentElement;

				// Plugins are loaded first because ParsePlugin, called while parameters are
				// parsed, reads GalviVexUtility.PluginsHelper, which is set here.
				ParsePlugins( rootNode );

				// nodes
				if (!ParseNodes(rootNode, e, linkedToBTTree, localizeTag))
				{
					// No nodes creation or categories and parameters without nodes to fill
					// Creating a standard node for compatibility mode
					Node node = new Node{ Nid = "1" };
					// The fallback categories are bound to Nid "1", the same id given to this node
					// and the default selectedNode returned by InitRootNodeParameters.
					e.AddNode(node);
					ParseCategories(e, rootNode, "1", localizeTag);
					ParseParameters(e, rootNode, localizeTag);
				}
				// Runs before templates are parsed. Only parameters already registered through
				// AddParameter are grouped by absolute path, and template parameters are never
				// registered that way.
				CreateLeafParamterGroups(e);
				// templates
				ParseTemplates(rootNode, e, localizeTag);

				// Must follow both parameter and template parsing, because it links children to
				// fathers in e and also inside each template.
				SetCategoriesParametersHierarchy(e);
				e.FillLeafNodeIdDict();
				e.FillLeafParametersDescriptionDict();

				// Events are read after the model is complete and are then reordered by their
				// mandatory priority attribute.
				ParseEvents(e, rootNode);
				e.OrderEventsByPriority();
				ParseImages(e, rootNode, imageContainer);

			}
			catch (System.Exception ex)
			{
				// Every failure leaves this method as a BTException. One raised by a helper passes
				// through unchanged. Any other failure is wrapped with a localized parsing-error
				// prefix followed by the original message.
				if (ex is BTException)
				{
					throw ex;
				}
				else
				{
					throw new BTException( Localize.GetString("err.parsXMLParsingError") + "\n" +  Localize.GetString("err.exceptionMsg") + ex.Message);
				}
			}
		}

		/// <summary>
		/// Reads the categories/category children of baseNode, numbered in document order, and
		/// optionally registers them in e. Templates call it with a null e and addCategoriesToModel
		/// false, so only the list is returned.
		/// </summary>
		private static List<Category> ParseCategories(Entities e, XmlNode baseNode, string nid, bool localizeTag, bool addCategoriesToModel = true)
		{
			XmlNodeList categoriesNodes = baseNode.SelectNodes("categories/category");
			if (categoriesNodes == null)
			{
				throw new BTException(Localize.GetString("err.CategoriesNotFound"));
			}

			List<Category> categories = CreateAllCategories(categoriesNodes, nid, localizeTag);
			
			if (addCategoriesToModel){
				categories.ForEach(cat => e.AddCategory(cat));
			}

			return categories;
		}

		/// <summary>
		/// Returns an empty list when baseNode has no parameters element, so a node or template may
		/// have no parameters. When the element exists, its dataSource attribute is mandatory and
		/// is passed to every parameter that uses a leaf.
		/// </summary>
		private static List<Parameter> ParseParameters(Entities e, XmlNode baseNode, bool localizeTag, bool addNodesToModel = true)
		{
			List<Parameter> parameters = new List<Parameter>();
			XmlNode parNodes = baseNode.SelectSingleNode("parameters");

			if (parNodes == null)
			{
				return parameters;
			}

			XmlAttribute dataSourceAttribute = parNodes.Attributes["dataSource"];

			if (null == dataSourceAttribute)
			{
				throw new BTException(string.Format( "Mandatory attribute {0} not found", "dataSource"));
			}
			string dataSource = dataSourceAttribute.Value;

			XmlNodeList parsNodes = parNodes.SelectNodes("parameter");
			if (parsNodes == null)
			{
				throw new BTException("Parameter nodes not found");
			}

			parameters = GetAllParameters(parsNodes, dataSource, localizeTag);

			if (addNodesToModel)
			{
				foreach (Parameter p in parameters)
				{
					// Each parameter is added first, and then its idCat must name a category
					// already in e. For each node ParseNodes parses categories before parameters,
					// so a parameter may refer to a category of its own node or of any earlier
					// node.
					e.AddParameter(p);
					
					if (!e.ExistsCategory(p.Cid))
					{
						throw new BTException("Parameter-referenced category not found");
					}
				}
			}

			return parameters;
		}

		/// <summary>
		/// Create the list of categories
		/// </summary>
		/// <param name="categoriesNodes">the XMLNodeList of the categories to be parsed</param>
		/// <param name="nid">the string id of the reference node</param>
		/// <param name="localizeTag">boolean to distinguish if the texts contained in the node need a translation or not (visibility on the GUI)</param>
		/// <returns>a list containing all the categories present in the parameters XML configuration file</returns>
		private static List<Category> CreateAllCategories(XmlNodeList categoriesNodes, string nid, bool localizeTag)
		{
			// order counts the accepted category elements, so categories A, B, C in that order get
			// Order 0, 1 and 2. Numbering starts again at 0 for each node.
			List<Category> cats = new List<Category>();
			int order = 0;

			foreach (XmlNode catNode in categoriesNodes)
			{
				if (catNode.Name.Equals("category"))
				{
					cats.Add(ParseCategoryNode(catNode, nid, order++, localizeTag));
				}
			}

			return cats;
		}

		/// <summary>
		/// Parse and add to the entities model the list of node contained in the XML format files
		/// </summary>
		private static bool ParseNodes(XmlNode rootNode, Entities e, bool linkedToBTTree, bool localizeTag)
		{
			// A false result makes ParseXMLParametersFile create the compatibility node "1" and
			// read categories and parameters from the root element instead.
			XmlNodeList nodesNodeList = rootNode.SelectNodes(_nodesXPath);
			if (nodesNodeList == null || nodesNodeList.Count == 0)
			{
				return false;
			}

			foreach (XmlNode nodeNode in nodesNodeList)
			{
				Node node = ParseNode(nodeNode, localizeTag);
				e.AddNode(node);

				// A grid node gets its columns inside ParseDynamicNode from parameters/entity/col.
				// Categories and parameters are therefore read only for property-grid nodes.
				if (!(node is DynamicNode))
				{
					ParseCategories(e, nodeNode, node.Nid, localizeTag);
					ParseParameters(e, nodeNode, localizeTag);
				}
			}

			return true;
		}

		private static void ParseTemplates(XmlNode rootNode, Entities e, bool localizeTag)
		{
			// Templates are optional, and the element names here are capitalised, unlike the other
			// sections.
			XmlNodeList templatesNodeList = rootNode.SelectNodes("Templates/Template");
			if (templatesNodeList == null || templatesNodeList.Count == 0)
			{
				return;
			}

			foreach (XmlNode templateNode in templatesNodeList)
			{
				// A template that fails is reported in an error message box, including its outer
				// XML, and is skipped. Other templates are still parsed, and the failure does not
				// reach the outer catch of ParseXMLParametersFile.
				try
				{
					Template template = ParseTemplate(templateNode, localizeTag);
					if (template == null)
					{
						continue;
					}
					e.AddTemplate(template);
				}
				catch (Exception exception)
				{
					string msg;
					if (exception is BTException)
					{
						msg = string.Format("{0}\n{1}", exception.Message, templateNode.OuterXml);
					}
					else
					{
						msg = string.Format("Error parsing template\n '{0}'",templateNode.OuterXml);
					}
					System.Windows.Forms.MessageBox.Show(msg, "Template parsing error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Builds a Template from its mandatory template_id attribute and its mandatory node child
		/// element. Template elements nested directly inside it are parsed recursively as child
		/// templates. A failure in a child propagates up, so the enclosing top-level template is
		/// skipped as a whole.
		/// </summary>
		private static Template ParseTemplate(XmlNode node, bool localizeTag)
		{
			XmlAttribute tidAttribute = node.Attributes["template_id"];
			if (tidAttribute == null)
			{
				throw new BTException( string.Format("The attribute {0} is mandatory for node {1}", "template_id", node.Name));
			} 
			string tid = tidAttribute.Value;

			XmlNode nodeXML = node.SelectSingleNode("node");
			if (nodeXML == null)
			{
				throw new BTException(string.Format("The subnode {0} is mandatory for Template", "node"));
			}

			Node nodeModel = ParseNode(nodeXML, localizeTag);
			// Categories and parameters are built without an Entities instance and are not
			// registered. The category-existence check in ParseParameters is therefore skipped,
			// and the links are made later through tpl.GetCategory in
			// SetCategoriesParametersHierarchy.
			List<Category> cats = ParseCategories(null, nodeXML, nodeModel.Nid, localizeTag, false);
			List<Parameter> pars = ParseParameters(null, nodeXML, localizeTag, false);

			Template template = new Template{Node = nodeModel, Tid = tid, Categories = cats, Parameters = pars};
			
			XmlNodeList childTemplates = node.SelectNodes("Template");
			if (childTemplates != null)
			{
				foreach (XmlNode xmlChildTemplate in childTemplates)
				{
					template.AddChildTemplate(ParseTemplate(xmlChildTemplate, localizeTag));
				}
			}
			return template;
		}

		private static Node ParseNode(XmlNode node, bool localizeTag)
		{
			// The view mode is decided first, because it selects the parser for the node type.
			// GetNodeViewMode returns only Grid or PropertyGrid.
			NodeViewMode mode = GetNodeViewMode(node);
			
			string nid;
			// _eventAttributeId is the plain "id" attribute. It is used here and for categories,
			// parameters, grid entities and images, as well as for events.
			if (node.Attributes[_eventAttributeId] != null)
			{
				nid = node.Attributes[_eventAttributeId].Value;
			} else
			{
				throw new BTException(string.Format(Localize.GetString("err.AttributeMandatory"), _eventAttributeId));
			}

			Node rNode = null;

			switch (mode)
			{
				case NodeViewMode.PropertyGrid: 
					rNode = ParseStaticNode(node, nid, localizeTag); 
					break;
				case NodeViewMode.Grid: 
					rNode = ParseDynamicNode(node, nid, localizeTag); 
					break;
				default: break;
			}
			
			// Node-level events under an events child are attached to both static and dynamic
			// nodes.
			if (rNode != null)
			{
				List<NodeEvent> events = ParseNodeEvents(node);
				events.ForEach(ev => rNode.AddEvent(ev));
			}

			return rNode;
		}

		/// <summary>
		/// Each element child of the events element is one event, and the element's name is its
		/// event type. Comments and text nodes are skipped, and events whose name is not recognised
		/// are dropped.
		/// </summary>
		private static List<NodeEvent> ParseNodeEvents(XmlNode node)
		{
			XmlNode eventsNode;
			eventsNode = node.SelectSingleNode( "events" );
			if (eventsNode == null) {return new List<NodeEvent>();}

			List<NodeEvent> eventsModel= new List<NodeEvent>();

			foreach (XmlNode onenode in eventsNode.ChildNodes)
			{
				//filter out the childnodes that are not elements, like comments, text, etc...
				if (onenode.NodeType == XmlNodeType.Element) 
				{
					NodeEvent e = ParseNodeEvent(onenode);
					if (e != null)
					{
						eventsModel.Add(e);
					}
				}
			}

			return eventsModel;
		}

		private static NodeEvent ParseNodeEvent(XmlNode node)
		{
			// An element name that ParseEventType does not recognise yields null, and the caller
			// drops that event without raising an error.
			EventType type = NodeEvent.ParseEventType(node.Name);
			if (type == EventType.Undefined){return null;}

			List<Action> actions = new List<Action>();
			// Actions come from the action children of the event element. Any action that
			// ParseAction cannot build is left out, so an event may end up with an empty action
			// list.
			XmlNodeList actionsXml = node.SelectNodes("action");

			if (actionsXml != null)
			{
				foreach(XmlNode action in actionsXml)
				{
					Action a = ParseAction(action, type);
					if (a != null)
					{
						actions.Add(a);
					}
				}
			}

			return new NodeEvent
			{
				EventType = type, 
				Actions = actions
			};
		}

		private static Action ParseAction(XmlNode node, EventType eType)
		{
			// Reuses the "type" attribute name. A missing type or one that ParseActionType does
			// not recognise yields null rather than an error.
			XmlAttribute typeAttribute = node.Attributes[_xmlDynamicnodesColumnsType];
			if (typeAttribute == null){return null;}
			
			ActionType actionType = NodeEvent.ParseActionType(typeAttribute.Value);
			if (actionType == ActionType.Undefined){return null;}

			Action action = null;
			// Each action class reads its own settings from the same XML element. LabelRefresh,
			// HideNode and ShowNode also receive the type of the enclosing event.
			switch (actionType)
			{
				case ActionType.AddNode:
					action = new AddNodeAction( node );
					break;
				case ActionType.RemoveNode:
					action = new RemoveNodeAction( node );
					break;
				case ActionType.LabelRefresh:
					action = new LabelRefreshAction( node , eType );
					break;
				case ActionType.AddOrRemoveItemToExternalEntity:
					action = new AddOrRemoveItemToExternalEntityAction( node );
					break;
				case ActionType.OnChangeValueLinkedColumn:
					action = new OnChangeValueLinkedColumnAction( node );
					break;
				case ActionType.HideNode:
					action = new HideNodeAction( node , eType );
					break;
				case ActionType.ShowNode:
					action = new ShowNodeAction( node , eType );
					break;
			default:break;}
			return action;
		}

		/// <summary>
		/// Parse the category XML node retrieving all the attributes
		/// </summary>
		/// <param name="catNode">reference to the XmlNode under analysis</param>
		/// <param name="nodeId">the id of the node to wich the category belongs</param>
		/// <param name="order">the position of the category in the file</param>
		/// <param name="localizeTag">boolean to specify if the Tag of the current category needs translation</param>
		/// <returns>the category instance</returns>
		private static Category ParseCategoryNode(XmlNode catNode, string nodeId, int order, bool localizeTag)
		{
			string id = null;

			// A category id is mandatory, because parameters refer to it through idCat and child
			// categories refer to it through idCatFather.
			if (catNode.Attributes[_eventAttributeId] != null)
			{
				id = catNode.Attributes[_eventAttributeId].Value;
			}
			else
			{
				throw new BTException("Category without id");
			}

			bool localize;
			// A valid boolean localize attribute overrides the inherited flag for this category
			// only. A value that is not a boolean is ignored, and the flag passed in is kept.
			if (catNode.Attributes[_xmlAttributesLocalize] != null && Boolean.TryParse(catNode.Attributes[_xmlAttributesLocalize].Value, out localize))
			{
				localizeTag = localize;
			}

			Category cat = new Category
				{
					Order = order,
					LocalizeTag = localizeTag,
					Nid = nodeId,
					Cid = id
				};

			if (catNode.Attributes[_xmlAttributesTag] != null)
			{
				cat.Tag = catNode.Attributes[_xmlAttributesTag].Value;
			}
			if (catNode.Attributes[_xmlAttributesTagcom] != null)
			{
				cat.TagComm = catNode.Attributes[_xmlAttributesTagcom].Value;
			}

			// Without idCatFather the category is a root. Otherwise IdFather is resolved later,
			// when SetCategoriesParametersHierarchy registers this category as a child of its
			// father.
			if (catNode.Attributes["idCatFather"] != null)
			{
				cat.IdFather = catNode.Attributes["idCatFather"].Value;
			}
			else
			{
				cat.IsRoot = true;
			}

			return cat;
		}

		/// <summary>
		/// Parse the node involved in the StaticNode creation from the XML file
		/// retrieving all the useful values
		/// </summary>
		/// <param name="node">reference to the XML nodes of the static node</param>
		/// <param name="nid">the node id of the static node</param>
		/// <param name="localizeTag">the boolean to know if the texts need to be localized</param>
		/// <returns>a StaticNode instance based on the data parsed from the xml file</returns>
		private static Node ParseStaticNode(XmlNode node, string nid, bool localizeTag)
		{
			// Reads the parameters child, whose leaf and value attributes make the node an SC
			// template only when both are present and non-empty. For example, leaf="x" without
			// value records LeafSC "x" but leaves IsSCTemplate false and ValueSC empty.
			XmlNode parameters = node.SelectSingleNode("parameters");
			string scLeaf = string.Empty;
			string scValue = string.Empty;
			bool isSC = false;
			XmlAttribute scLeafValue = parameters.Attributes["leaf"];
			XmlAttribute scParameter;

			if (scLeafValue != null && !string.IsNullOrEmpty(scLeafValue.Value))
			{
				scLeaf = scLeafValue.Value;
				scParameter = parameters.Attributes["value"];
				if (scParameter != null && !string.IsNullOrEmpty(scParameter.Value))
				{
					scValue = scParameter.Value;
					isSC = true;
				}
			}

			// dataSource on the parameters element is mandatory for a property-grid node, and the
			// error names the node id.
			XmlAttribute dataSourceAttribute = parameters.Attributes["dataSource"];
			if (null == dataSourceAttribute)
			{
				throw new BTException(string.Format(Localize.GetString("err.AttributeMandatoryWithLeafAndNid"), "parameters", "dataSource", nid));
			}

			Node staticNode = new Node
			{
				Mode = NodeViewMode.PropertyGrid,
				Nid = nid,
				DataSource = dataSourceAttribute.Value,
				IsSCTemplate = isSC,
				LeafSC = scLeaf,
				ValueSC = scValue
			};

			return staticNode;
		}

		/// <summary>
		/// Parse the node involved in the DynamicNode creation from the XML file
		/// retrieving all the useful values
		/// </summary>
		/// <param name="node">reference to the XML nodes of the dynamic node</param>
		/// <param name="nid">the node id of the dynamic node</param>
		/// <param name="localizeTag">the boolean to know if the texts need to be localized</param>
		/// <returns>a DynamicNode instance based on the data parsed from the xml file</returns>
		private static DynamicNode ParseDynamicNode(XmlNode node, string nid, bool localizeTag)
		{
			try
			{
				// Picks the data source from the parameters element or its entity child. When only
				// one of them has dataSource, that one is used. When both have it, the entity's
				// value is used only if the parameters value is the empty string. When neither has
				// it, the result is null and the check below raises an error.
				XmlNode dynamicDataNode = node.SelectSingleNode("parameters");
                XmlNode entityNodeStyle = dynamicDataNode.SelectSingleNode("entity");
                XmlAttribute dataSourceAttribute = null;
                if (dynamicDataNode.Attributes["dataSource"] != null && entityNodeStyle.Attributes["dataSource"] == null)
                    dataSourceAttribute = dynamicDataNode.Attributes["dataSource"];
                else if (dynamicDataNode.Attributes["dataSource"] == null && entityNodeStyle.Attributes["dataSource"] != null)
                    dataSourceAttribute = entityNodeStyle.Attributes["dataSource"];
                else if (dynamicDataNode.Attributes["dataSource"] != null && entityNodeStyle.Attributes["dataSource"] != null && dynamicDataNode.Attributes["dataSource"].Value == string.Empty)
                    dataSourceAttribute = entityNodeStyle.Attributes["dataSource"];
                else
                    dataSourceAttribute = dynamicDataNode.Attributes["dataSource"];
                
                if (null == dataSourceAttribute)
				{
					throw new BTException(Localize.GetString("err.DataSourceMandatory"));
				}
				string dataSource = dataSourceAttribute.Value;

				// The style/editing element supplies the grid's editing options, such as page and
				// item limits and tab-page behaviour.
				Editing editing = ParseEditing(node.SelectSingleNode("style/editing"));
				// The entity element supplies the grid columns. Each column receives this node's
				// id and the data source chosen above.
				GridEntityModel gridEntityModel = ParseEntityModel(entityNodeStyle, dataSource, nid, localizeTag);

				DynamicNode dynamicNode  = new DynamicNode
				{
					Mode = NodeViewMode.Grid,
					Nid = nid,
					DataSource = dataSource,
					EntityModel = gridEntityModel,
					Editing = editing
				};
				return dynamicNode;
			}
			catch (Exception ex)
			{
				// A BTException raised inside passes through. Any other exception, for example
				// from a missing parameters or entity element, is replaced by a generic localized
				// BTException that does not include the original message.
				if (ex is BTException)
				{
					throw ex;
				}
				else
				{
					throw new BTException(Localize.GetString("err.UnableParseDynamicNode"));
				}
			}
		}

		/// <summary>
		/// Get the mode of the node to be created based on the attributes parsed from the xml nodes
		/// </summary>
		/// <param name="node">the XmlNode from which to retrieve the node mode</param>
		/// <returns>the node view mode to build the node</returns>
		private static NodeViewMode GetNodeViewMode(XmlNode node)
		{
			// Only a style/view mode equal to "grd", after trimming and lower-casing, gives Grid.
			// For example, mode=" GRD " gives Grid, while mode="grid" or no style/view element
			// gives PropertyGrid.
			XmlNode styleXmlNode = node.SelectSingleNode("style/view");
			return (styleXmlNode != null &&
				styleXmlNode.Attributes["mode"] != null &&
				styleXmlNode.Attributes["mode"].Value.Trim().ToLower().Equals("grd"))
				? NodeViewMode.Grid
				: NodeViewMode.PropertyGrid;
		}

		/// <summary>
		/// Turns child-to-father references into child lists. Every non-root category registers its
		/// Cid with its father, and every parameter registers its Pid with its category. The same
		/// linking is repeated inside each template, using only that template's own categories.
		/// </summary>
		internal static void SetCategoriesParametersHierarchy(Entities e)
		{
			//Connect categories with father or son category
			e.GetAllCategories().ForEach(
				delegate(Category category) { 
					if (!category.IsRoot)
					{
						// Precondition: IdFather names a category registered in e, because the
						// lookup result is used without a check.
						Category categoryFather = e.GetCategory(category.IdFather);
						categoryFather.AddChildCategoryId(category.Cid);
					}
				}
			);
			//Connect parameters with father category
			e.GetAllParameters().ForEach(
				delegate(Parameter par) {
					// Precondition: every parameter's Cid names a category in e. ParseParameters
					// already enforces this when it registers parameters.
					Category categoryFather = e.GetCategory(par.Cid);
					categoryFather.AddChildParameterId(par.Pid);
				}
			);

			e.GetAllTemplates().ForEach(
				delegate(Template tpl) {
					//Connect categories with father or son category
					tpl.Categories.ForEach(
						delegate(Category category) { 
							if (!category.IsRoot)
							{
								// Inside a template, fathers are looked up only among the
								// template's own categories, not in e.
								Category categoryFather = tpl.GetCategory(category.IdFather);
								categoryFather.AddChildCategoryId(category.Cid);
							}
						}
					);
					//Connect parameters with father category
					tpl.Parameters.ForEach(
						delegate(Parameter par) {
							Category categoryFather = tpl.GetCategory(par.Cid);
							categoryFather.AddChildParameterId(par.Pid);
						}
					);
				}
			);
		}
		#endregion

		#region Static nodes and their parameters

		/// <summary>
		/// Parse each parameters xml node in the XML configuration file to be read
		/// and returns the list of parameters contained in those nodes
		/// </summary>
		/// <param name="parsNodes">the xml nodes of the parameters to be read</param>
		/// <param name="dataSource">the string value to specify where to find/save the actual value of the parameter</param>
		/// <param name="localizeTag">flag used to determine if the texts contained in the nodes need translation</param>
		/// <returns>a list of Parameter live model instances to be used in the application</returns>
		private static List<Parameter> GetAllParameters(XmlNodeList parsNodes, string dataSource, bool localizeTag)
		{
			// order follows document position within this parameters element, so the first
			// parameter of each node gets Order 0.
			List<Parameter> parameters = new List<Parameter>();
			int order = 0;

			foreach (XmlNode parNode in parsNodes)
			{
				parameters.Add(ParseParameterNode(parNode, dataSource, order++, localizeTag));
			}

			return parameters;
		}


		/// <summary>
		/// Parse the XML format parameter node passed as parameter 
		/// and build the Parameter instance to be returned to the caller
		/// </summary>
		/// <param name="parNode">the xml parameter node to be parsed</param>
		/// <param name="dataSource">the physical data source of the live parameters values</param>
		/// <param name="order">the position of the parameter in the file</param>
		/// <param name="localizeTag">boolean flag to determine if the usage of texts contained in the nodes need localization or not</param>
		/// <returns>a live model Parameter instance</returns>
		private static Parameter ParseParameterNode(XmlNode parNode, string dataSource, int order, bool localizeTag)
		{
			try
			{
				if (parNode == null)
				{
					throw new BTException(Localize.GetString("err.ParameterNodeNull"));
				}

				Parameter par = new Parameter { Order = order };

				string attributeName = _eventAttributeId;
				if (parNode.Attributes[attributeName] != null)
				{
					// The parameter id is mandatory. It is what categories store through
					// AddChildParameterId and what leaf groups are keyed by.
					par.Pid = parNode.Attributes[attributeName].Value.ToString();
				}
				else
				{
					throw new BTException(string.Format(Localize.GetString("err.ParameterWithoutId"), parNode.OuterXml, attributeName));
				}

				attributeName = "idCat";
				if (parNode.Attributes[attributeName] != null)
				{
					par.Cid = parNode.Attributes[attributeName].Value.ToString();
				}
				else
				{
					throw new BTException(string.Format(Localize.GetString("err.ParameterWithoutAttribute"), par.Pid, attributeName ));
				}

				// A missing type attribute gives String. Undefined can therefore only come from a
				// type attribute that is present, so its value can go into the error message.
				ModelEntityType parameterType = parNode.Attributes["type"] != null ? (ModelEntityType)GalviVexUtility.ConvertType(parNode.Attributes["type"].Value) : ModelEntityType.String;
				if (parameterType == ModelEntityType.Undefined)
				{
					throw new BTException(string.Format("The parameterType {0} is not managed", parNode.Attributes["type"].Value));
				}

				if (parNode.Attributes["dir"] != null)
				{
					par.Dir = parNode.Attributes["dir"].Value;
				}

				bool setDefaultValue;
				// With isDynEntityCol false, defaults come from ParseParameterDefVal.
				// setDefaultValue is false only when there is no default element and the type is
				// EditorScenari, and in that case ResetToDefaultParameter is not called.
				par.Content = GetContent(parNode, parameterType, localizeTag, out setDefaultValue, false);

				if (setDefaultValue)
				{
					par.ResetToDefaultParameter();
				}

				if (parNode.Attributes["readOnly"] != null)
				{
					// Boolean.Parse accepts only "true" or "false", ignoring case and surrounding
					// spaces. Any other value raises FormatException, which the catch below turns
					// into the localized static-parameter error with this node's XML.
					par.ReadOnly = Boolean.Parse(parNode.Attributes["readOnly"].Value);
				}

				if (parNode.Attributes["mandatory"] != null)
				{
					par.Mandatory = Boolean.Parse(parNode.Attributes["mandatory"].Value);
				}

				if (parNode.Attributes["img"] != null)
				{
					// The img attribute is appended to the content's image id list, next to any
					// ids added by list parsing.
					par.Content.IdImgList.Add(parNode.Attributes["img"].Value);
				}
				
				par.Visible = true;
				if (parNode.Attributes[_xmlAttributesVisible] != null)
				{
					par.Visible = Boolean.Parse(parNode.Attributes[_xmlAttributesVisible].Value);
				}

				// Only a parameter with a leaf attribute receives the parameters element's
				// dataSource here. An absPath parameter does not, and its path is stored in the
				// same RelativeLeaf field.
				bool existsRelativeLeaf = par.Content.RelativeLeaf != null;
				if (existsRelativeLeaf)
				{
					par.DataSource = dataSource;
				}

				XmlAttribute absPath = parNode.Attributes["absPath"];
				if (absPath != null)
				{
					// leaf and absPath are mutually exclusive. Because RelativeLeaf was filled
					// from leaf inside GetContent, a non-null value here means both attributes
					// were given.
					if (existsRelativeLeaf)
					{
						throw new BTException(string.Format("{0} and {1} attributes cannot be present simultaneously", "leaf", "absPath"));
					}
					par.Content.RelativeLeaf = absPath.Value;
				}

				if (parNode.Attributes["enabled"] != null)
				{
					par.Enabled = Boolean.Parse(parNode.Attributes["enabled"].Value);
				}

				if (parNode.Attributes["linkedToNode"] != null)
				{
					par.LinkedNodeId = parNode.Attributes["linkedToNode"].Value.ToString();
				}

				//COMPUTED OPERATOR
				if (null != parNode.Attributes["computedOperator"])
				{
					// A computed parameter is always read-only and string-typed. These assignments
					// come after the readOnly and type attributes were read, so they override
					// both.
					par.IsComputed = true;
					par.ReadOnly = true;
					par.Content.Type = ModelEntityType.String;

					ParseComputedInfo(parNode, par);
				}

				return par;
			}
			catch (Exception ex)
			{
				if (ex is BTException)
				{
					throw ex;
				}
				else
				{
					throw new BTException(string.Format(Localize.GetString("err.UnableParseStaticParameterNode"), parNode.OuterXml));
				}
			}
		}

		/// <summary>
		/// The range child and its integer min and max attributes are all mandatory. A value that
		/// is not a valid integer raises FormatException from int.Parse, and GetContent's callers
		/// wrap it.
		/// </summary>
		internal static void ParseNumericRange(XmlNode parNode, out int min, out int max)
		{
			XmlNode rangeNode = parNode.SelectSingleNode("range");
			if (rangeNode == null)
			{
				throw new BTException("Parameter of type range without range definition");
			}

			if (rangeNode.Attributes["min"] != null)//min
			{
				min = int.Parse(rangeNode.Attributes["min"].Value);
			}
			else
			{
				throw new BTException("Invalid range, min value not specified");
			}

			if (rangeNode.Attributes["max"] != null)//max
			{
				max = int.Parse(rangeNode.Attributes["max"].Value);
			}
			else
			{
				throw new BTException("Invalid range, max value not specified");
			}
		}

		/// <summary>
		/// Every failure inside becomes the same localized BTException. That includes a missing
		/// computedValues attribute, an unknown operator, and the NotSupportedException for an
		/// operator that is not concat, sum or diff.
		/// </summary>
		internal static void ParseComputedInfo(XmlNode node, Parameter p)
		{
			try
			{
				ComputedInfo ci = new ComputedInfo();
				ci.ComputedOperator = ComputedInfo.ConvertOperatorType(node.Attributes["computedOperator"].Value);

				switch (ci.ComputedOperator)
				{
					case ComputedOperatorType.concat:
						// prefix, suffix and concatenationString are optional and are read only
						// for concat.
						if (node.Attributes["prefix"] != null)
						{
							ci.Prefix = node.Attributes["prefix"].Value;
						}
	
						if (node.Attributes["suffix"] != null)
						{
							ci.Suffix = node.Attributes["suffix"].Value;
						}

						if (node.Attributes["concatenationString"] != null)
						{
							ci.ConcatenationString = node.Attributes["concatenationString"].Value;
						}

						// computedValues is split on ';' with empty entries kept. For example,
						// "a;b;c" gives three ids, and "a;;b" gives "a", "" and "b".
						ci.Parameters = node.Attributes["computedValues"].Value.Split(new char[] { ';' });
						break;
					case ComputedOperatorType.sum:
						ci.Parameters = node.Attributes["computedValues"].Value.Split(new char[] { ';' });
						break;
					case ComputedOperatorType.diff:
						ci.Parameters = node.Attributes["computedValues"].Value.Split(new char[] { ';' });
						break;
					default:
						throw new NotSupportedException();
				}
				p.ComputedInfo = ci;
			}
			catch (Exception)
			{
				throw new BTException(Localize.GetString("err.ComputedAttributeNotValid"));
			}
		}

		/// <summary>
		/// The list child is mandatory. Each list-item needs text and value, and an optional img is
		/// recorded both on the item and in idImgList, which GetContent stores as the content's
		/// image ids.
		/// </summary>
		internal static void ParseList(XmlNode parNode, out List<string> idImgList, out List<ListItem> listItems)
		{
			idImgList = new List<string>();
			listItems = new List<ListItem>();

			XmlNode listNode = parNode.SelectSingleNode("list");
			if (listNode == null)
			{
				throw new BTException("Parameter of type list without list definition");
			}
			XmlNodeList itemsNodes = listNode.SelectNodes("list-item");
			if (itemsNodes == null)
			{
				return;
			}

			string itemText;
			string itemValue;
			string itemImage;
			
			foreach (XmlNode item in itemsNodes)
			{
				if (item.Attributes["text"] != null)
				{
					itemText = item.Attributes["text"].Value;
				}
				else
				{
					throw new BTException("Invalid list-item, text not specified");
				}

				if (item.Attributes["value"] != null)
				{
					itemValue = item.Attributes["value"].Value;
				}
				else
				{
					throw new BTException("Invalid list-item, value not specified");
				}

				itemImage = string.Empty;
				if (item.Attributes["img"] != null)
				{
					itemImage = item.Attributes["img"].Value;
					idImgList.Add(itemImage);
				}

				// The item text fills both of the first two ListItem arguments, and false is
				// passed where ParseTagList passes true.
				listItems.Add(new ListItem(itemText, itemText, itemValue, false, itemImage));
			}
		}

		/// <summary>
		/// Same structure and checks as ParseList, but the localized error names the missing
		/// attribute. tagName holds the attribute name used in that message.
		/// </summary>
		internal static void ParseTagList(XmlNode parNode, out List<string> idImgList, out List<ListItem> listItems)
		{
			idImgList = new List<string>();
			listItems = new List<ListItem>();

			XmlNode listNode = parNode.SelectSingleNode("list");
			if (listNode == null)
			{
				throw new BTException("Parameter of type taglist without list definition");
			}
			XmlNodeList itemsNodes = listNode.SelectNodes("list-item");
			if (itemsNodes == null)
			{
				return;
			}
			
			string itemText;
			string itemValue;
			string tagName;
			string itemImage;

			foreach (XmlNode item in itemsNodes)
			{
				tagName = "text";
				if (item.Attributes[tagName] != null)
				{
					itemText = item.Attributes[tagName].Value;
				}
				else
				{
					throw new BTException(string.Format(Localize.GetString("err.InvalidListItem"), tagName));
				}
				
				tagName = "value";
				if (item.Attributes[tagName] != null)
				{
					itemValue = item.Attributes[tagName].Value;
				}
				else
				{
					throw new BTException(string.Format(Localize.GetString("err.InvalidListItem"), tagName));
				}
				itemImage = string.Empty;
				tagName = "img";
				if (item.Attributes[tagName] != null)
				{
					itemImage = item.Attributes[tagName].Value;
					idImgList.Add(itemImage);
				}

				// Uses the four-argument ListItem overload with true, unlike the five-argument
				// call in ParseList.
				listItems.Add(new ListItem(itemText, itemValue, true, itemImage));
			} 
		}

		/// <summary>
		/// Generates one item per integer from min to max inclusive, each using the number's text
		/// for text, label and value. For example, min=2 and max=4 give "2", "3" and "4", while
		/// min=5 and max=3 give an empty list.
		/// </summary>
		internal static void ParseNumericList(XmlNode parNode, out List<ListItem> listItems)
		{
			listItems = new List<ListItem>();

			XmlNode listNode = parNode.SelectSingleNode("list");
			if (listNode == null)
			{
				throw new BTException("Parameter of type numeric without list definition");
			}

			int start;
			if (listNode.Attributes["min"] != null)
			{
				start = int.Parse(listNode.Attributes["min"].Value);
			}
			else
			{
				throw new BTException("Invalid numeric list, min value not specified");
			}

			int last;
			if (listNode.Attributes["max"] != null)
			{
				last = int.Parse(listNode.Attributes["max"].Value);
			}
			else
			{
				throw new BTException("Invalid numeric list, max value not specified");
			}

			for (int i = start; i <= last; i++)
			{
				string strI = i.ToString();
				listItems.Add(new ListItem(strI, strI, strI, false, string.Empty));
			}
		}

		/// <summary>
		/// The params child is mandatory, with mandatory min, max and isPercentage attributes. step
		/// and textValueRatio are optional and default to 1.
		/// </summary>
		internal static void ParseTrackbar(XmlNode parNode, out int min, out int max, out bool isPercentage, out int step, out float textValueRatio)
		{
			XmlNode parNodeInfoExtra = parNode.SelectSingleNode("params");

			if( parNodeInfoExtra == null )
			{
				throw new BTException( "Parameter of type trackbar without params definition" );
			}

			//default values
			step			= 1;
			textValueRatio	= 1;

			//TrackBarMin value
			if( null != parNodeInfoExtra.Attributes[ "min" ] )
			{
				min = int.Parse( parNodeInfoExtra.Attributes[ "min" ].Value.ToString());
			}
			else
			{
				throw new BTException( "Invalid trackbar min, min value not specified" );
			}

			//TrackBarMax value
			if( null != parNodeInfoExtra.Attributes[ "max" ] )
			{
				max = int.Parse( parNodeInfoExtra.Attributes[ "max" ].Value.ToString());
			}
			else
			{
				throw new BTException( "Invalid trackbar max, max value not specified" );
			}


			if (parNodeInfoExtra.Attributes["isPercentage"] != null)
			{
				isPercentage = bool.Parse(parNodeInfoExtra.Attributes["isPercentage"].Value.ToString());
			}
			else
			{
				throw new BTException("Invalid percentage, value not specified");
			}
			
			//Numeric Ratio optional 
			if (null != parNodeInfoExtra.Attributes["textValueRatio"])
			{
				// float.Parse uses the current culture, so the decimal separator in textValueRatio
				// follows the machine's regional settings.
				textValueRatio = float.Parse(parNodeInfoExtra.Attributes["textValueRatio"].Value.ToString());
			}
			if (null != parNodeInfoExtra.Attributes["step"])
			{
				step = int.Parse(parNodeInfoExtra.Attributes["step"].Value.ToString());
			}
			// Rules: the ratio must be at least 1, and a ratio above 1 requires step 1. For
			// example, ratio 10 with step 1 passes, ratio 10 with step 5 throws, and ratio 0.5
			// throws.
			if (textValueRatio < 1)
			{
				throw new BTException("'textValueRatio' must be equal or greater than 1");
			}

			if (textValueRatio > 1 && step != 1)
			{
				throw new BTException("attributes combination not supported: 'textValueRatio > 1' and 'step != 1'");
			}
		}

		/// <summary>
		/// Requires ParsePlugins to have run first, because the plugin definition is looked up in
		/// GalviVexUtility.PluginsHelper.
		/// </summary>
		internal static void ParsePlugin(XmlNode parNode, out String pluginTypeString, out PluginInstance pluginInstance)
		{
			if (parNode.Attributes["pluginType"] == null)
			{
				throw new BTException("PluginType attribute is mandatory for plugin parameters");
			}
			pluginTypeString = parNode.Attributes["pluginType"].Value;
			PluginDefinition pluginDef = GalviVexUtility.PluginsHelper.GetPluginDefinition(pluginTypeString);
			// The pluginPars/par elements are handed to the PluginInstance as raw XML, so that
			// class interprets them.
			XmlNodeList pluginParams = parNode.SelectNodes("pluginPars/par");

			pluginInstance = new PluginInstance(pluginDef, pluginParams, GalviVexUtility.PluginsHelper);

			bool flag;
			// useSetValue is optional. A value that is not a boolean is ignored, leaving
			// PluginUseSetValues as PluginInstance set it.
			if (parNode.Attributes["useSetValue"] != null && bool.TryParse(parNode.Attributes["useSetValue"].Value, out flag))
			{
				pluginInstance.PluginUseSetValues = flag;
			}
		}
		#endregion

		#region Support methods

		/// <summary>
		/// Joins strings with separator, adding the separator only once retval is non-empty. For
		/// example, ["", "a", "b"] with "," gives "a,b", because the leading empty entry leaves
		/// retval empty, while ["a", "", "b"] gives "a,,b".
		/// </summary>
		private static string GetRowStrings( List<string> strList, string separator )
		{
			string retval = string.Empty;
			foreach( string s in strList )
			{
				retval += ( string.IsNullOrEmpty( retval ) ? string.Empty : separator ) + s;
			}
			return retval;
		}

		/// <summary>
		/// Groups every registered parameter that has a non-empty absolute path under that path
		/// through AddLeafParameter. After each addition, the group's list is sorted by ascending
		/// Progr.
		/// </summary>
		private static void CreateLeafParamterGroups(Entities e)
		{
			e.GetAllParameters().ForEach(
				delegate(Parameter p) {
					if (!string.IsNullOrEmpty(p.GetAbsolutePath()))
					{
						e.AddLeafParameter(p.GetAbsolutePath(), p.Pid);
						// i parametri leaf vanno messi nel giusto ordine... nel modello si mantiene l'ordine contenuto nel file
						List<Parameter> leafPars = e.GetLeafParameters(p.GetAbsolutePath());
						// Pairwise swap sort by Progr. For example, Progr 3, 1, 2: at i=0, j=1
						// swaps to 1, 3, 2 and j=2 keeps it; at i=1, j=2 swaps to 1, 2, 3.
						for(int i=0; i<leafPars.Count-1; i++)
						{
							for(int j=i+1; j<leafPars.Count; j++)
							{
								Parameter p2 = null;
								if (leafPars[j].Progr < leafPars[i].Progr)
								{
									p2 = leafPars[j];
									leafPars[j] = leafPars[i];
									leafPars[i] = p2;
								}
							}
						}
					}
				}
			);
		}

		private static void ParseEvents(Entities e, XmlNode rootNode)
		{
			// The event-declarations section is optional. Without it, or without event children,
			// no global events are defined.
			XmlNode eventDeclarations = rootNode.SelectSingleNode("event-declarations");
			if (eventDeclarations == null)
			{
				return;
			}

			if (eventDeclarations.Attributes["maxCycle"] != null)
			{
				// MaxCycle is a static field of Event, so this value applies to every event in the
				// process until another file sets it. A value that is not an integer raises an
				// exception that the outer catch wraps.
				Event.MaxCycle = Int32.Parse(eventDeclarations.Attributes["maxCycle"].Value);
			}

			XmlNodeList eventNodes = eventDeclarations.SelectNodes("event");
			if (eventNodes == null || eventNodes.Count == 0)
			{
				return;
			}

			foreach (XmlNode eventNode in eventNodes)
			{
				Event ev = new Event();
				XmlAttribute attribute;

				// EVENT ID
				attribute = eventNode.Attributes[_eventAttributeId];
				if (attribute == null)
				{
					throw new BTException(string.Format("Event node without {0} declaration", _eventAttributeId));
				}
				ev.Id = attribute.Value;
				// The id must be one of the ten names known to GetEventType, which compares them
				// exactly and with case sensitivity.
				ev.Type = GetEventType(ev.Id);
				if (ev.Type == EventTypes.undefined)
				{
					throw new BTException(string.Format("Event id not correct '{0}'", ev.Id));
				}

				// PRIORITY
				attribute = eventNode.Attributes[_eventAttributePriority];
				if (attribute == null)
				{
					throw new BTException(string.Format("Event node without {0} declaration", _eventAttributePriority));
				}
				int priority;
				// priority is mandatory and must be an integer, because OrderEventsByPriority
				// sorts on it after all events are read.
				if (!int.TryParse(attribute.Value, out priority))
				{
					throw new BTException(string.Format("Event node '{0}' attribute value not correct ({1}). It must be numeric",_eventAttributePriority,attribute.Value));
				}
				ev.Priority = priority;

				// RECURSIVITY
				attribute = eventNode.Attributes[_eventAttributeRecursive];
				if (attribute != null)
				{
					bool recursive;
					// recursive is optional. A value that is not a boolean is silently ignored,
					// whereas targetLocalize below rejects one.
					if (bool.TryParse(attribute.Value, out recursive))
					{
						ev.Recursive = recursive;
					}
				}

				// TARGET LEAF
				attribute = eventNode.Attributes[_eventAttributeTarget];
				if (attribute == null)
				{
					throw new BTException(string.Format("Event node without {0} declaration", _eventAttributeTarget));
				}
				ev.Target = attribute.Value;

				// TARGET VALUE
				ev.TargetValue = null;
				//check if new version of targetValue
				XmlNode targetValueXmlNode = eventNode.SelectSingleNode(_eventAttributeTargetValue);
				// A targetValue child element takes precedence over the attribute of the same
				// name, and its InnerXml is stored as is. For example,
				// <targetValue><b>x</b></targetValue> gives "<b>x</b>".
				if (targetValueXmlNode != null) // new version of TargetValue
				{
					ev.TargetValue = targetValueXmlNode.InnerXml;
				}
				else
				{
					//old version of TargetValue
					attribute = eventNode.Attributes[_eventAttributeTargetValue];
					if (attribute != null)
					{
						ev.TargetValue = attribute.Value;
					}
				}
				// Only set-property-value events require a target value. For every other type,
				// null is accepted.
				if (!CheckTargetValueRequired(ev))
				{
					throw new BTException(Localize.GetString("err.Events.TargetValueRequired", ev.Type.ToString()));
				}

				// TARGET LOCALIZE
				attribute = eventNode.Attributes[_eventAttributeTargetLocalize];
				if (attribute != null)
				{
					bool targetLocalize;
					if (!bool.TryParse(attribute.Value, out targetLocalize))
					{
						throw new BTException(string.Format("Event node '{0}' attribute value not correct ({1}). It must be boolean", _eventAttributeTargetLocalize, attribute.Value));
					}
					ev.TargetLocalize = targetLocalize;
				}

				// ENTITY ID
				ev.EntityID = null;
				attribute = eventNode.Attributes[_eventAttributeEntityId];
				if (attribute != null)
				{
					ev.EntityID = attribute.Value;
				}
				
				// Only change-content events require entityId.
				if (!CheckEntityIdRequired(ev))
				{
					throw new BTException(string.Format("entityId attribute mandatory for event {0}", ev.Type));
				}
				
				attribute = eventNode.Attributes[_eventAttributeTemplateId];
				if (attribute != null)
				{
					ev.TemplateId = attribute.Value;	
				}
				// COL NODE (FOR CHANGE CONTENT EVENTS)
				if (ev.Type == EventTypes.changeContent)
				{
					// A change-content event must carry a col child, which is stored as raw XML
					// for later use.
					ev.ChangeContentNode = eventNode.SelectSingleNode("col");
					if (ev.ChangeContentNode == null)
					{
						throw new BTException(string.Format("col node mandatory for event {0}", ev.Type));
					}
				}

				// CONDITION ORIGINS
				XmlNodeList origins = eventNode.SelectNodes(_pathOriginNodes);
				// Without origins/origin elements, the event uses the older single-origin form
				// built from its own origin and conditionOp attributes and its conditionValue
				// element or attribute.
				if (origins == null || origins.Count == 0)
				{
					//using the classic definition
					EventOrigin eventOr = new EventOrigin();
					attribute = eventNode.Attributes[_eventAttributeOrigin];
					if (attribute == null)
					{
						throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventNoAtt"), _eventAttributeOrigin));
					}
					eventOr.Origin = attribute.Value;

					// EVENT CONDITION OPERATOR
					attribute = eventNode.Attributes[_eventAttributeConditionOp];
					if (attribute == null)
					{
						throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventNoAtt"), _eventAttributeConditionOp));
					}
					eventOr.ConditionOp = ParseConditionOperator(attribute.Value);
					if (eventOr.ConditionOp == ConditionOperator.Undefined)
					{
						throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventNoValidAtt"),
						                                    _eventAttributeConditionOp, attribute.Value));
					}

					// EVENT CONDITION VALUE
					XmlNode conditionValueXmlNode = eventNode.SelectSingleNode(_eventAttributeConditionValue);
					attribute = eventNode.Attributes[_eventAttributeConditionValue];
					if (conditionValueXmlNode == null && attribute == null)
					{
						throw new BTException(Localize.GetString("err.Events.ConditionValueRequired"));
					}
					// A conditionValue child element wins over the attribute, and its InnerXml is
					// used rather than its text.
					eventOr.ConditionValue = conditionValueXmlNode != null ? conditionValueXmlNode.InnerXml : attribute.Value;
					ev.Origins.Add(eventOr);
				}
				else
				{
					foreach (XmlNode originXml in origins)
					{
						EventOrigin eventOr = new EventOrigin();

						// ORIGIN TYPE
						XmlNode typeXml = originXml.SelectSingleNode(_xmlTagOrigin_Type);
						if (typeXml == null)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventOriginNoTag"),
							                                    _xmlTagOrigin_Type));
						}
						// Unlike the condition operator, an origin type other than parameter or
						// leaf throws inside ParseOriginType instead of returning Undefined.
						eventOr.OriginType = ParseOriginType(typeXml.InnerText);

						// EVENT ORIGIN
						XmlNode originLeafXml = originXml.SelectSingleNode(_xmlTagOrigin_Origin);
						if (originLeafXml == null)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventOriginNoTag"),
							                                    _xmlTagOrigin_Origin));
						}
						eventOr.Origin = originLeafXml.InnerText;
						attribute = originLeafXml.Attributes[_eventAttributeDynamic];
						if (attribute != null)
						{
							eventOr.IsDynamic = ParseOriginDynamic(attribute.Value);
						}
						// A dynamic origin is allowed only on a template event or on an event that
						// has an entityId.
						if (eventOr.IsDynamic && !ev.IsTemplateEvent() && string.IsNullOrEmpty(ev.EntityID))
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventOriginNoDyn"), eventOr.Origin, ev.Target));
						}

						//EVENT CONDITION OPERATOR
						XmlNode origConditionOpXml = originXml.SelectSingleNode(_xmlTagOrigin_ConditionOp);
						if (origConditionOpXml == null)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventNoOriginNode"),
							                                    _xmlTagOrigin_ConditionOp));
						}
						eventOr.ConditionOp = ParseConditionOperator(origConditionOpXml.InnerText);
						if (eventOr.ConditionOp == ConditionOperator.Undefined)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventNoValidNodeValue"), _eventAttributeConditionOp, origConditionOpXml.InnerText));
						}

						// EVENT CONDITION VALUE
						XmlNode origConditionValueXml = originXml.SelectSingleNode(_xmlTagOrigin_ConditionValue);
						if (origConditionValueXml == null)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventNoOriginNode"),
							                                    _xmlTagOrigin_ConditionValue));
						}
						eventOr.ConditionValue = origConditionValueXml.InnerText;

						// EVENT OPERATOR
						XmlNode operatorXml = originXml.SelectSingleNode(_xmlTagOrigin_Operator);
						if (operatorXml != null)
						{
							eventOr.Operator = ParseOperator(operatorXml.InnerText);
						}

						ev.Origins.Add(eventOr);
					}

					// Origins are chained by the operator stored on each one. Every origin except
					// the last must have an operator other than Undefined. For example, three
					// origins with and, or, and pass, but a middle origin with no and/or operator
					// fails.
					for (int i = 0; i < ev.Origins.Count; i++)
					{
						if (i != ev.Origins.Count - 1 && ev.Origins[i].Operator == E_EvOriginOperator.Undefined)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventNoOperatorNode"), ev.Origins[i].Origin, ev.Target));
						}
					}
				}

				// ONLY ON INIT
				ev.OnlyOnInit = EventStart.OnInit | EventStart.Runtime;
				if (eventNode.Attributes[_eventAttributeEventStart] != null)
				{
					ev.OnlyOnInit = (EventStart)Enum.Parse(typeof(EventStart), eventNode.Attributes[_eventAttributeEventStart].Value);
				}
				e.AddEvent(ev);
			}
		}

		/// <summary>
		/// Matching ignores case but not surrounding spaces. Each operator accepts a symbol and one
		/// or more word aliases; for example, "GreaterThan" and "&gt;" both give GreaterThan. An
		/// unknown text returns Undefined, and callers turn that into an error.
		/// </summary>
		private static ConditionOperator ParseConditionOperator(string condOpStr)
		{
			switch (condOpStr.ToLower())
			{
				case "=":
				case "equal":
					return ConditionOperator.Equal;

				case "!=":
				case "differ":
					return ConditionOperator.NotEqual;

				case ">":
				case "gt":
				case "greaterthan":
				case "major":
					return ConditionOperator.GreaterThan;

				case "<":
				case "lt":
				case "lessthan":
				case "minor":
					return ConditionOperator.LessThan;

				case ">=":
				case "get":
				case "greaterorequalthan":
				case "majororequal":
					return ConditionOperator.GreaterEqualThan;

				case "<=":
				case "let":
				case "lessorequalthan":
				case "minororequal":
					return ConditionOperator.LessEqualThan;

				case "in":
					return ConditionOperator.In;
				case "contains":
					return ConditionOperator.ContainsStr;
				case "startwith":
					return ConditionOperator.StartWith;

				case "endwith":
					return ConditionOperator.EndWith;
			}
			return ConditionOperator.Undefined;
		}

		/// <summary>
		/// Matching ignores case. Only parameter and leaf are accepted, and any other text throws.
		/// </summary>
		private static E_EvOriginType ParseOriginType(string originTypeStr)
		{
			switch (originTypeStr.ToLower())
			{
				case "parameter":
					return E_EvOriginType.Parameter;

				case "leaf":
					return E_EvOriginType.Leaf;
			}

			throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventBadOriginTypeVal"), originTypeStr));
		}

		/// <summary>
		/// Only a string that parses as a boolean is accepted as the dynamic flag.
		/// </summary>
		private static bool ParseOriginDynamic(string dynAttVal)
		{
			bool isDyn = false;
			if( !bool.TryParse(dynAttVal, out isDyn) )
			{
				throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventBadOriginDynVal"), dynAttVal));
			}

			return isDyn;
		}

		/// <summary>
		/// Returns false only for a set-property-value event that has no target value.
		/// </summary>
		private static bool CheckTargetValueRequired(Event e)
		{
			return e.Type != EventTypes.set_property_value || e.TargetValue != null;
		}

		/// <summary>
		/// Returns false only for a change-content event that has no entityId.
		/// </summary>
		private static bool CheckEntityIdRequired(Event e)
		{
			return e.Type != EventTypes.changeContent || e.EntityID != null;
		}

		/// <summary>
		/// Maps the exact event id to its type. Most ids use hyphens, but the two dynamic-node ids
		/// use underscores, and any other id gives undefined.
		/// </summary>
		private static EventTypes GetEventType(string id)
		{
			EventTypes eType;

			switch (id)
			{
				case "enable-property":
					eType = EventTypes.enable_property;
					break;

				case "disable-property":
					eType = EventTypes.disable_property;
					break;

				case "hide-property":
					eType = EventTypes.hide_property;
					break;

				case "show-property":
					eType = EventTypes.show_property;
					break;

				case "set-property-value":
					eType = EventTypes.set_property_value;
					break;

				case "reset-to-default":
					eType = EventTypes.reset_to_default;
					break;

				case "run_disable_dynamic_node":
					eType = EventTypes.run_disable_dynamic_node;
					break;

				case "run_enable_dynamic_node":
					eType = EventTypes.run_enable_dynamic_node;
					break;

				case "change-regexp":
					eType = EventTypes.change_regexp;
					break;

				case "change-content":
					eType = EventTypes.changeContent;
					break;

				default:
					eType = EventTypes.undefined;
					break;
			}

			return eType;
		}

		/// <summary>
		/// Only "and" and "or", in any case, are valid. Any other text throws instead of returning
		/// Undefined.
		/// </summary>
		private static E_EvOriginOperator ParseOperator(string operatorValue)
		{
			switch (operatorValue.ToLower())
			{
				case "and":
					return E_EvOriginOperator.And;

				case "or":
					return E_EvOriginOperator.Or;
			}

			throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.EventBadOperatorVal"), operatorValue));
		}


		/// <summary>
		/// Every attribute is optional. Boolean.Parse or int.Parse failures end up as a BTException
		/// from the catch below.
		/// </summary>
		private static Editing ParseEditing(XmlNode node)
		{
			try
			{
				Editing editing = new Editing();

				string attributeName = _xmlDynamicnodesIsItemManagerVisible;
				if (node.Attributes[attributeName] != null)
				{
					editing.IsItemManagerVisible = Boolean.Parse(node.Attributes[attributeName].Value);
				}

				attributeName = _xmlDynamicnodesAllowaddremoveitem;
				if (node.Attributes[attributeName] != null)
				{
					editing.AddOrRemoveItem = Boolean.Parse(node.Attributes[attributeName].Value);
				}

				attributeName = "maxItems";
				if (node.Attributes[attributeName] != null)
				{
					editing.MaxItems = int.Parse(node.Attributes[attributeName].Value);
				}

				attributeName = "maxPages";
				if (node.Attributes[attributeName] != null)
				{
					editing.MaxPages = int.Parse(node.Attributes[attributeName].Value);
				}

				attributeName = "minPages";
				if (node.Attributes[attributeName] != null)
				{
					editing.MinPages = int.Parse(node.Attributes[attributeName].Value);
				}

				XmlNode tabPagesNode = node.SelectSingleNode("tabPages");
				if( tabPagesNode != null )
				{
					editing.TabPages = ParseTabPagesEditing( tabPagesNode );
				}

				return editing;
			}
			catch (Exception ex)
			{
				if (ex is BTException)
				{
					throw ex;
				}
				else
				{
					throw new BTException(Localize.GetString(""));
				}
			}
		}

		/// <summary>
		/// Every attribute is optional, and parse failures are rethrown as BTException in the same
		/// way as in ParseEditing.
		/// </summary>
		private static TabPagesEditing ParseTabPagesEditing( XmlNode node )
		{
			try
			{
				TabPagesEditing editing = new TabPagesEditing();

				string attributeName = "allowDragDrop";
				if (node.Attributes[attributeName] != null)
				{
					editing.AllowDragDrop = Boolean.Parse(node.Attributes[attributeName].Value);
				}

				attributeName = "allowRename";
				if (node.Attributes[attributeName] != null)
				{
					editing.AllowRename = Boolean.Parse(node.Attributes[attributeName].Value);
				}

				attributeName = "minItemsInPage";
				if (node.Attributes[attributeName] != null)
				{
					editing.MinItemsInPage = int.Parse(node.Attributes[attributeName].Value);
				}

				attributeName = "maxItemsInPage";
				if (node.Attributes[attributeName] != null)
				{
					editing.MaxItemsInPage = int.Parse(node.Attributes[attributeName].Value);
				}

				return editing;
			}
			catch (Exception ex)
			{
				if (ex is BTException)
				{
					throw ex;
				}
				else
				{
					throw new BTException(Localize.GetString(""));
				}
			}

		}

		/// <summary>
		/// Reads the entity element of a grid node. id, tag and tagCom are optional. Each col child
		/// becomes a column numbered in document order and carrying the entity id as EntityTypeId.
		/// </summary>
		private static GridEntityModel ParseEntityModel(XmlNode node, string dataSource, string nodeId, bool localizeTag)
		{
			try
			{
				GridEntityModel gridEntityModel = new GridEntityModel();

				// basic fields
				gridEntityModel.NodeId = nodeId;
				gridEntityModel.DataSource = dataSource;

				string attributeName = _eventAttributeId;
				if (node.Attributes[attributeName] != null)
				{
					gridEntityModel.Id = node.Attributes[attributeName].Value;
				}

				attributeName = _xmlAttributesTag;
				if (node.Attributes[attributeName] != null)
				{
					gridEntityModel.Tag = node.Attributes[attributeName].Value;
				}

				attributeName = _xmlAttributesTagcom;
				if (node.Attributes[attributeName] != null)
				{
					gridEntityModel.TagCom = node.Attributes[attributeName].Value;
				}

				//columns
				int order = 0;
				foreach (XmlNode colNode in node.SelectNodes("col"))
				{
					gridEntityModel.ColumnList.Add(ParseEntityColumnModel(colNode, dataSource, nodeId, gridEntityModel.Id, order++, localizeTag));
				}

				return gridEntityModel;
			}
			catch (Exception ex)
			{
				if (ex is BTException)
				{
					throw ex;
				}
				else
				{
					throw new BTException(Localize.GetString(""));
				}
			}

		}

		/// <summary>
		/// The three list types share ListContent, and the type passed tells GetContent which list
		/// parser to run. Types not listed here become GenericContent.
		/// </summary>
		private static Content ParseContent(ModelEntityType modelEntityType)
		{
			switch (modelEntityType)
			{
				case ModelEntityType.List:
				case ModelEntityType.NumericList:
				case ModelEntityType.TagList:
					return new ListContent(modelEntityType);
				
				case ModelEntityType.Plugin:
					return new PluginContent();
				
				case ModelEntityType.NumericRange:
					return new RangeContent();
				
				case ModelEntityType.EditorScenari:
					return new EditorScenarioContent();

				case ModelEntityType.TrackBar:
					return new TrackBarContent();

				default:
					return new GenericContent(modelEntityType);
			}
		}

		/// <summary>
		/// Creates the type-specific content, copies the common attributes, and reads the default
		/// value through the column or the parameter rules depending on isDynEntityCol. It then
		/// parses the type-specific child elements. Failures in those parsers propagate to the
		/// caller.
		/// </summary>
		internal static Content GetContent(XmlNode parNode, ModelEntityType modelEntityType, bool localizeTag, out bool setDefaultValue, bool isDynEntityCol)
		{
			Content content = ParseContent(modelEntityType);
			content.LocalizeTag = localizeTag;

			if (parNode.Attributes[_xmlAttributesTag] != null)
			{
				content.Tag = parNode.Attributes[_xmlAttributesTag].Value;
			}

			if (parNode.Attributes[_xmlAttributesTagcom] != null)
			{
				content.TagComm = parNode.Attributes[_xmlAttributesTagcom].Value;
			}

			if (parNode.Attributes[_xmlAttributesRegExp] != null)
			{
				content.RegExp = parNode.Attributes[_xmlAttributesRegExp].Value;
			}

			if (parNode.Attributes[_xmlAttributesRegExpMsg] != null)
			{
				content.RegExpMsg = parNode.Attributes[_xmlAttributesRegExpMsg].Value;
			}

			if (parNode.Attributes["leaf"] != null)
			{
				content.RelativeLeaf = parNode.Attributes["leaf"].Value;
			}

			XmlNode defaultValueNode = parNode.SelectSingleNode("default");
			// For a dynamic column setDefaultValue always stays true. Only the parameter path can
			// clear it.
			setDefaultValue = true;
			//da qui si diparte.
			if (isDynEntityCol)
			{
				ParseDynEntityColDefVal(content, defaultValueNode);
			}
			else
			{
				setDefaultValue = ParseParameterDefVal(content, defaultValueNode);
			}

			List<ListItem> tmpList;
			List<string> tmpIDimgList;
			string editorScenariFileName;
			PluginInstance pluginInstance;

			if (content is ListContent)
			{
				switch (modelEntityType)
				{
					case ModelEntityType.NumericList:
						ParseNumericList(parNode, out tmpList);
						(content as ListContent).List = tmpList;
						break;

					case ModelEntityType.TagList:
						ParseTagList(parNode, out tmpIDimgList, out tmpList);
						(content as ListContent).IdImgList = tmpIDimgList;
						(content as ListContent).List = tmpList;
						break;

					case ModelEntityType.List:
						ParseList(parNode, out tmpIDimgList, out tmpList);
						(content as ListContent).IdImgList = tmpIDimgList;
						(content as ListContent).List = tmpList;
						break;

					default: break;
				}
			}
			else if (content is EditorScenarioContent)
			{
				// EditorScenari content replaces any tag or tagCom attribute read above with these
				// fixed strings.
				content.Tag = "editorScenari.Name";
				content.TagComm = "editorScenari.Description";

				try
				{
					// projectName is mandatory. When it is missing, the null access is caught and
					// reported as the localized editor-scenario error.
					editorScenariFileName = parNode.Attributes["projectName"].Value;
					(content as EditorScenarioContent).EditorScenario = new EditorScenarioInfo(editorScenariFileName, "tiwebscript.osj");
				}
				catch
				{
					throw new BTException(Localize.GetString("err.EditorScenariNodeNotCorrect"));
				}
			}
			else if (content is PluginContent)
			{
				string pluginTypeString;
				ParsePlugin(parNode, out pluginTypeString, out pluginInstance);
				(content as PluginContent).PluginTypeString = pluginTypeString;
				(content as PluginContent).PluginInstance = pluginInstance;
			}
			else if (content is RangeContent)
			{
				int min, max;
				ParseNumericRange(parNode, out min, out max);
				(content as RangeContent).SetRange(min, max);
			}
			else if (content is TrackBarContent)
			{
				int min, max, step;
				bool isPercentage;
				float textValueRatio;
				ParseTrackbar(parNode, out min, out max, out isPercentage, out step, out textValueRatio);
				(content as TrackBarContent).TrackBarMin = min;
				(content as TrackBarContent).TrackBarMax = max;
				(content as TrackBarContent).TrackBarTextValueRatio = textValueRatio;
				(content as TrackBarContent).TrackBarStep = step;
				(content as TrackBarContent).TrackBarIsPercentage = isPercentage;
			}
			else if( content is GenericContent )
			{
				GenericContent genericContent = content as GenericContent;
				// encrypt applies only to generic content and is ignored for list, plugin, range,
				// trackbar and editor-scenario types.
				if (parNode.Attributes[_xmlAttributesEncrypt] != null)
				{
					genericContent.Encrypt = Boolean.Parse(parNode.Attributes[_xmlAttributesEncrypt].Value);
				}
			}

			return content;
		}

		/// <summary>
		/// Default rules for grid columns. With no default element, every type except EditorScenari
		/// gets the localized not-set text. A default element without a mode attribute, or with
		/// mode Value, stores its InnerXml. Any other mode requires a range definition and may add
		/// default-value columns.
		/// </summary>
		private static void ParseDynEntityColDefVal(Content content, XmlNode defaultValueNode)
		{
			content.DefValMode = E_DefValModality.Value;
			if (defaultValueNode != null)
			{
				if (defaultValueNode.Attributes["mode"] != null)
				{
					string mode = defaultValueNode.Attributes["mode"].Value;

					try
					{
						// The mode is parsed ignoring case, so "value" and "VALUE" both give
						// Value. A name that is not in E_DefValModality is reported with the
						// offending text.
						content.DefValMode = (E_DefValModality)Enum.Parse(typeof(E_DefValModality), mode, true);
					}
					catch (Exception)
					{
						throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.ModeDefVal"), mode));
					}

					if (content.DefValMode == E_DefValModality.Value)
					{
						content.DefValFixed = defaultValueNode.InnerXml;
						return;
					}
					else
					{
						//parsing della modalità normal
						XmlNode rangeXmlNode = defaultValueNode.SelectSingleNode("range");
						// For modes other than Value, the range child is mandatory. It needs a
						// boolean "in" attribute, an optional msg, and min and max children that
						// each carry a type and a value.
						if (rangeXmlNode == null)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.NoRange"), mode));
						}

						XmlAttribute rangeInAttribute = rangeXmlNode.Attributes["in"];
						if (rangeInAttribute == null)
						{
							throw new BTException(Localize.GetString("err.XmlConfFile.NoRangeInVal"));
						}
						string inVal = rangeInAttribute.Value;
						try
						{
							content.DefValRange.In = bool.Parse(inVal);
						}
						catch (Exception)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.BadRangeInVal"), inVal));
						}

						XmlAttribute msgAttribute = rangeXmlNode.Attributes["msg"];
						if (msgAttribute != null)
						{
							content.DefValRange.Msg = msgAttribute.Value;
						}

						XmlNode minRangeXmlNode = rangeXmlNode.SelectSingleNode("min");
						if (minRangeXmlNode == null)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.NoMinRange"), mode));
						}

						XmlAttribute typeAttribute = minRangeXmlNode.Attributes["type"];
						if (typeAttribute == null)
						{
							throw new BTException(Localize.GetString("err.XmlConfFile.NoMinRangeTypeVal"));
						}
						string type = typeAttribute.Value;
						try
						{
							content.DefValRange.MinType = (E_DefValRangeType)Enum.Parse(typeof(E_DefValRangeType), type, true);
						}
						catch (Exception)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.BadMinRangeTypeVal"), type));
						}

						XmlAttribute valueAttribute = minRangeXmlNode.Attributes["value"];
						if (valueAttribute == null)
						{
							throw new BTException(Localize.GetString("err.XmlConfFile.NoMinRangeVal"));
						}
						content.DefValRange.MinVal = valueAttribute.Value;

						XmlNode maxRangeXmlNode = rangeXmlNode.SelectSingleNode("max");
						if (maxRangeXmlNode == null)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.NoMaxRange"), mode));
						}

						XmlAttribute maxAttribute = maxRangeXmlNode.Attributes["type"];
						if (maxAttribute == null)
						{
							throw new BTException(Localize.GetString("err.XmlConfFile.NoMaxRangeTypeVal"));
						}
						string maxType = maxAttribute.Value;
						try
						{
							content.DefValRange.MaxType = (E_DefValRangeType)Enum.Parse(typeof(E_DefValRangeType), maxType, true);
						}
						catch (Exception)
						{
							throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.BadMaxRangeTypeVal"), maxType));
						}

						valueAttribute = maxRangeXmlNode.Attributes["value"];
						if (valueAttribute == null)
						{
							throw new BTException(Localize.GetString("err.XmlConfFile.NoMaxRangeVal"));
						}
						content.DefValRange.MaxVal = valueAttribute.Value;

						//parsing delle parti di tipo colonna
						XmlNodeList colsXmlNodes = defaultValueNode.SelectNodes("columns/col");
						if (colsXmlNodes != null && colsXmlNodes.Count > 0)
						{
							foreach (XmlNode colNode in colsXmlNodes)
							{
								ContentDefValCol col = new ContentDefValCol();

								XmlAttribute colModeAttribute = colNode.Attributes["mode"];
								if (colModeAttribute == null)
								{
									throw new BTException(Localize.GetString("err.XmlConfFile.NoDefValModeCol"));
								}
								string colMode = colModeAttribute.Value;
								try
								{
									col.Mode = (E_DefValColMode)Enum.Parse(typeof(E_DefValColMode), colMode, true);
								}
								catch (Exception)
								{
									throw new BTException(string.Format(Localize.GetString("err.XmlConfFile.BadDefValModeCol"), colMode));
								}

								if (col.Mode == E_DefValColMode.Range)
								{
									XmlAttribute colHighKeyAttribute = colNode.Attributes["high_key"];
									if (colHighKeyAttribute == null)
									{
										throw new BTException(Localize.GetString("err.XmlConfFile.NoDefValModeHighKey"));
									}
									col.High_Key = colHighKeyAttribute.Value;

									XmlAttribute colLowKeyAttribute = colNode.Attributes["low_key"];
									if (colLowKeyAttribute == null)
									{
										throw new BTException(Localize.GetString("err.XmlConfFile.NoDefValModeLowKey"));
									}
									col.Low_Key = colLowKeyAttribute.Value;
								}
								else if (col.Mode == E_DefValColMode.Single)
								{
									XmlAttribute colKeyAttribute = colNode.Attributes[_xmlDynamicnodesColumnsKey];
									if (colKeyAttribute == null)
									{
										throw new BTException(Localize.GetString("err.XmlConfFile.NoDefValModeKey"));
									}
									col.Key = colKeyAttribute.Value;
								}
								content.DefValCols.Add(col);
							}
						}
					}
				}
				else
				{
					content.DefValMode = E_DefValModality.Value;
					content.DefValFixed = defaultValueNode.InnerXml;
					return;
				}
			}
			else if (content.Type != ModelEntityType.EditorScenari)
			{
				content.DefValFixed = Localize.GetString("GalviVex.ValueNotSet");
			}
		}

		/// <summary>
		/// Returns true, so the caller resets the parameter to its default, whenever a default
		/// element exists or the type is not EditorScenari. Without a default element, the fixed
		/// default is the localized not-set text.
		/// </summary>
		private static bool ParseParameterDefVal(Content content, XmlNode defaultValueNode)
		{
			bool setDefaultValue = false;
			content.DefValMode = E_DefValModality.Value;
			if (defaultValueNode != null)
			{
				content.DefValFixed = defaultValueNode.InnerXml;
				setDefaultValue = true;
			}
			else if (content.Type != ModelEntityType.EditorScenari)
			{
				content.DefValFixed = Localize.GetString("GalviVex.ValueNotSet");
				setDefaultValue = true;
			}
			return setDefaultValue;
		}

		/// <summary>
		/// Re-parses a column element onto an existing model, keeping its localize flag. Attributes
		/// present in node override the model's values and absent ones keep them. Content is always
		/// rebuilt, and ColumnWidth is reset to DefaultColumnWidth.
		/// </summary>
		internal static GridCellEntityModel ParseEntityColumnModel(XmlNode node, GridCellEntityModel baseModel)
		{
			return ParseEntityColumnModel(node, baseModel, baseModel.Content.LocalizeTag);
		}

		/// <summary>
		/// Builds a new column from node, then sets the positional data that only the entity parser
		/// knows. Exceptions other than BTException, including an invalid width type, are replaced
		/// by a generic BTException.
		/// </summary>
		private static GridCellEntityModel ParseEntityColumnModel(XmlNode node, string dataSource, string nodeId, string entityModelId, int order, bool localizeTag)
		{
			try
			{
				GridCellEntityModel gridCellEntityModel = ParseEntityColumnModel(node, null, localizeTag);

				gridCellEntityModel.DataSource = dataSource;
				gridCellEntityModel.NodeId = nodeId;
				gridCellEntityModel.EntityTypeId = entityModelId;
				gridCellEntityModel.Order = order;
				return gridCellEntityModel;
			}
			catch (Exception ex)
			{
				if (ex is BTException)
				{
					throw ex;
				}
				else
				{
					throw new BTException(Localize.GetString(""));
				}
			}

		}

		private static GridCellEntityModel ParseEntityColumnModel(XmlNode node, GridCellEntityModel baseModel, bool localizeTag)
		{
			GridCellEntityModel gridCellEntityModel = baseModel ?? new GridCellEntityModel();
			string attributeName = "type";
			// As for parameters, a missing type gives String, so Undefined means the type
			// attribute exists and can be quoted.
			ModelEntityType modelEntityType = node.Attributes[attributeName] != null ? (ModelEntityType)GalviVexUtility.ConvertType(node.Attributes[attributeName].Value) : ModelEntityType.String;

			if (modelEntityType == ModelEntityType.Undefined)
			{
				throw new BTException(string.Format("The parameterType {0} is not managed", node.Attributes["type"].Value));
			}

			attributeName = _xmlDynamicnodesColumnsKey;
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.Key = node.Attributes[attributeName].Value;
			}

			attributeName = _xmlAttributesWidthtype;
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.WidthType = ParseColumnWidthType(node.Attributes[attributeName].Value);
			}

			attributeName = _xmlAttributesWidth;
			if (node.Attributes[attributeName] != null)
			{
				// A width is mandatory unless the width type is auto. The check uses the WidthType
				// already on the model, which may come from a reused base model.
				gridCellEntityModel.DefaultColumnWidth = Int32.Parse(node.Attributes[attributeName].Value);
			}
			else if (gridCellEntityModel.WidthType != ColumnWidthType.Auto)
			{
				throw new BTException(string.Format("Set the {0} attribute if {1} is not 'auto'", _xmlAttributesWidth, _xmlAttributesWidthtype));
			}
			gridCellEntityModel.ColumnWidth = gridCellEntityModel.DefaultColumnWidth;

			//EnabledParameter:
			attributeName = "enabled";
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.Enabled = Boolean.Parse(node.Attributes[attributeName].Value);
			}

			attributeName = _xmlAttributesVisible;
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.Visible = Boolean.Parse(node.Attributes[attributeName].Value);
			}

			attributeName = _xmlAttributesDynamicContent;
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.IsContentDynamic = Boolean.Parse(node.Attributes[attributeName].Value);
			}
			
			bool setDefaultValue;
			// Content is built after the column flags, with the dynamic-column default-value
			// rules.
			gridCellEntityModel.Content = GetContent(node, modelEntityType , localizeTag, out setDefaultValue, true);

			attributeName = _xmlAttributesTagcom;
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.Content.TagComm = node.Attributes[attributeName].Value;
			}

			// colName becomes both the content tag and ColumnTag. This is the only place the
			// method sets ColumnTag, and CheckGridCellEntityModel rejects a null ColumnTag.
			attributeName = "colName";
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.Content.Tag = node.Attributes[attributeName].Value;
				gridCellEntityModel.ColumnTag = gridCellEntityModel.Content.Tag;
			}

			attributeName = _xmlAttributesResEnum;
			if (node.Attributes[attributeName] != null)
			{
				gridCellEntityModel.ResEnum = Boolean.Parse(node.Attributes[attributeName].Value);
			}

			if (!CheckGridCellEntityModel(gridCellEntityModel))
			{
				throw new BTException("Column definition not valid");
			}

			return gridCellEntityModel;
		}

		/// <summary>
		/// A column is valid only with content, a key, a column tag, and a content type other than
		/// Undefined.
		/// </summary>
		private static bool CheckGridCellEntityModel(GridCellEntityModel model)
		{
			return !(model == null ||
			         model.Content == null ||
			         model.Key == null ||
			         model.ColumnTag == null ||
			         model.Content.Type == ModelEntityType.Undefined);
		}

		/// <summary>
		/// Matching ignores case: "auto" gives Auto, "%" gives Percentuage and "px" gives Fixed.
		/// Other values throw ArgumentException, which is not a BTException.
		/// </summary>
		private static ColumnWidthType ParseColumnWidthType(string value)
		{
			switch (value.ToLower())
			{
				case "auto":
					return ColumnWidthType.Auto;

				case "%":
					return ColumnWidthType.Percentuage;

				case "px":
					return ColumnWidthType.Fixed;
			}

			throw new ArgumentException("The width type not valid");
		}

		#endregion

		#region Images
		/// <summary>
		/// The images section is optional. Its path attribute is the default folder for every image
		/// whose own path is blank.
		/// </summary>
		private static void ParseImages(Entities e, XmlNode rootNode, PGImagesContainer imgContainer)
		{
			XmlNode images = rootNode.SelectSingleNode("images");
			if (images == null)
			{
				return;
			}

			string defPath = "";
			if (images.Attributes["path"] != null)
			{
				defPath = images.Attributes["path"].Value;
			}

			XmlNodeList imageList = images.SelectNodes("image");
			foreach (XmlNode image in imageList)
			{
				string imgId = "";
				string path = "";
				string name = "";
				if (image.Attributes[_eventAttributeId] != null)
				{
					imgId = image.Attributes[_eventAttributeId].Value;
				}

				if (image.Attributes["path"] != null)
				{
					path = image.Attributes["path"].Value;
				}

				if (image.Attributes["name"] != null)
				{
					name = image.Attributes["name"].Value;
				}

				// Only an all-whitespace path falls back to the default, and a non-blank path is
				// passed on untrimmed. For example, with images path "img", an image with path " "
				// gets "img". Missing id or name attributes are passed as empty strings.
				if (path.Trim().Equals(""))
				{
					path = defPath;
				}
				imgContainer.AddImage(imgId, path, name:name);
			}

		}

		#endregion

		#region Plugins
		/// <summary>
		/// Replaces GalviVexUtility.PluginsHelper with a helper built from the folder of the
		/// executing assembly and the plugins/plugin elements. It must run before any plugin
		/// parameter is parsed.
		/// </summary>
		internal static void ParsePlugins( XmlNode rootNode )
		{
			string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			XmlNodeList pluginsXml = rootNode.SelectNodes("plugins/plugin");
			GalviVexUtility.PluginsHelper = new PluginReflectionHelper( assemblyFolder, pluginsXml );
		}
		#endregion

		#region Custom properties file methods
		/// <summary>
		/// Reads root-level display flags, starting from the defaults below. Those defaults are
		/// returned unchanged when the document has no root element.
		/// </summary>
		internal static void InitRootNodeParameters(XmlDocument document, out bool isFilterable, out bool isUpdatable, out string selectedNode, out bool localizeTag, out bool linkedToBTTree, out bool canReorderTabs, out bool showHelp, out bool applyStyle)
		{
			isUpdatable = false;
			isFilterable = false;
			selectedNode = "1";
			localizeTag = true;
			linkedToBTTree = false;
			canReorderTabs = false;
			showHelp = false;
			applyStyle = false;


			XmlElement documentElement = document.DocumentElement;

			if (documentElement == null)
			{
				return;
			}

			// Each flag is read with false, except localize, which is read with true, matching the
			// initial values set above.
			applyStyle = XmlPropertiesFileParser.GetAttributeValueFromXMLNode(documentElement, _xmlAttributesApplystyle, false);
			canReorderTabs = XmlPropertiesFileParser.GetAttributeValueFromXMLNode(documentElement, _xmlAttributesCanreordertabs, false);			
			showHelp = XmlPropertiesFileParser.GetAttributeValueFromXMLNode(documentElement, _xmlAttributesShowhelp, false);
			localizeTag = XmlPropertiesFileParser.GetAttributeValueFromXMLNode(documentElement, _xmlAttributesLocalize, true);

			XmlNodeList nodes = documentElement.SelectNodes(_nodesXPath);
			// linkedToBTTree is true exactly when the document has nodes/node elements, the same
			// test ParseNodes uses to decide against the single-node fallback.
			linkedToBTTree = nodes != null && nodes.Count > 0;

			isFilterable = XmlPropertiesFileParser.GetAttributeValueFromXMLNode(documentElement, _xmlAttributesFilterable, false);
			isUpdatable = XmlPropertiesFileParser.GetAttributeValueFromXMLNode(documentElement, _xmlAttributesUpdatable, false);
		}

		#endregion
	}
}
