/*
 * Keeps a Windows Forms TreeView and a flat, ordered list of configuration nodes in step.
 * InitNodes creates each node whose entry is enabled, picking between two node classes for several
 * entries, and hooks the birth and death events of dynamic nodes. BuildTreeView then attaches the
 * TreeNodes in a fixed hierarchy and initialises the nodes, and later SubNodeBorn and SubNodeDead
 * events insert or remove children in both the list and the tree. A selection in the control is
 * mapped back to a node through its TreeNode name and raised again as TreeViewAfterSelected, and
 * further methods restyle labels for counts, font style and validation status. The expected order
 * is GetInstance, InitNodes, then BuildTreeView, because building reads the node fields and the
 * styling methods need each node's TreeNode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CalraVia.Core.Exceptions;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.StaticManagers;
using CalraVia.Core.Validation.NodeListValidation;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Managers
{
    /// <summary>
    /// Logical class for managing the TreeView of the SmartHomeSuite wizard.
    /// Uses the singleton pattern. To retrieve the instance of this class 
    /// invoke the method <see cref="GetInstance"/>
    /// </summary>
    internal class TreeViewManager
    {
        #region Events

        /// <summary>
        /// Signature of SafeClearNodes, so that Control.Invoke can run that method again on the
        /// control's own thread.
        /// </summary>
        private delegate void SafeClearNodesCallBack();

        /// <summary>
        /// Matches SafeAddChildNode, so a call from another thread is marshalled with its three
        /// arguments boxed in an object array.
        /// </summary>
        private delegate void SafeAddChildNodeCallBack(BTTreeNode father, BTTreeNode child, bool expand);

        /// <summary>
        /// Matches SafeSelectRootNode for marshalling through Control.Invoke.
        /// </summary>
        private delegate void SafeSelectRootCallBack();

        /// <summary>
        /// Event triggered every time the TreeView selection changes.
        /// </summary>
        internal event TreeViewAfterSelectedEventHandler TreeViewAfterSelected;

        /// <summary>
        /// Guards only the lazy creation in GetInstance.
        /// </summary>
        private static readonly object _lockObj = new object();

        /// <summary>
        /// Static, so the icons are shared by every instance; the constructor fills it and
        /// GetTreeImage reads from it by key.
        /// </summary>
        private static readonly ImageList _imageList = new ImageList();

        #endregion

        #region Fields

        /// <summary>
        /// Set on the first GetInstance call with a non-null TreeView, and cleared by
        /// ReleaseInstance.
        /// </summary>
        private static TreeViewManager _instance;

        private readonly TreeView _treeView;

        /// <summary>
        /// Shared with FindRecursive: SafeAddChildNode stores here the TreeNode to look for, and
        /// FindRecursive writes the match into _fatherThreeNode.
        /// </summary>
        private TreeNode _nodeToSearch;
        /// <summary>
        /// Holds the TreeNode that SafeAddChildNode adds under and expands; it is the new root
        /// after a top-level add, otherwise the father found by FindRecursive.
        /// </summary>
        private TreeNode _fatherThreeNode;

        /// <summary>
        /// Each field below is set in InitNodes only when its entry is enabled, and BuildTreeView
        /// reads them to wire the fixed parent and child layout.
        /// </summary>
        private BTTreeNode _rootNode;
        private BTTreeNode _networkNode;
        private BTTreeNode _ethernetNode;
        private BTTreeNode _generalParametersNode;
        private BTTreeNode _clockNode;
        private BTTreeNode _languageNode;
        private BTTreeNode _univocalIdentifierNode;
        private BTTreeNode _addressNode;
        private BTTreeNode _securityNode;
        private BTTreeNode _authenticationNode;
        private BTTreeNode _webSessionNode;
        private BTTreeNode _ipEnablingNode;
        private BTTreeNode _remoteCommandsBlockNode;
        private BTTreeNode _remoteAccessNode;
        private BTTreeNode _openBlockNode;
        private BTTreeNode _servicesNode;
        private BTTreeNode _webPagesNode;
        private BTTreeNode _homePageNode;
        private BTTreeNode _scenariosNode;
        private BTTreeNode _lightsNode;
        private BTTreeNode _automationNode;
        private BTTreeNode _appliancesNode;
        private BTTreeNode _tempControlNode;
        private BTTreeNode _controlUnitsNode;
        private BTTreeNode _notControlledZonesNode;
        private BTTreeNode _externalProbesNode;
        private BTTreeNode _alarmsNode;
        private BTTreeNode _camerasNode;
        private BTTreeNode _answerMachineNode;
        private BTTreeNode _emailNotificationNode;
        private BTTreeNode _myHomePortalNode;

        /// <summary>
        /// Updated on every AfterSelect from the control, and writable through SelectedNode.
        /// </summary>
        private BTTreeNode _selectedNode;

        /// <summary>
        /// Flat list in InitNodes order. SubNodeBorn inserts children relative to their father's
        /// index, and the lookups by name search it.
        /// </summary>
        private List<BTTreeNode> _nodeCollection;

        #endregion

        #region Constructors and singleton getter

        /// <summary>
        /// Parametric constructor
        /// </summary>
        /// <param name="treeView">TreeView handled by this class</param>
        private TreeViewManager(TreeView treeView)
        {
            // All tree operations below go through this control via GetTreeView.
            _treeView = treeView;

            // The colour depth and size are set before the images are added. In Windows Forms,
            // changing ColorDepth or ImageSize on an ImageList discards the images already added,
            // so this order matters here.
            _imageList.ColorDepth = ColorDepth.Depth32Bit;
            // Icons are stored under string keys, which must equal the ImageKey that each node's
            // attributes report, since SafeAddChildNode passes that key to the TreeView.
            _imageList.ImageSize = new Size(16, 16);

            _imageList.Images.Add("root", TreeViewRes.root);
            _imageList.Images.Add("network", TreeViewRes.network);
            _imageList.Images.Add("ethernet", TreeViewRes.ethernet);

            _imageList.Images.Add("generalParameters", TreeViewRes.generalParameters);
            _imageList.Images.Add("clock", TreeViewRes.clock);
            _imageList.Images.Add("language", TreeViewRes.language);
            _imageList.Images.Add("univocalIdentifier", TreeViewRes.univocalIdentifier);
            _imageList.Images.Add("address", TreeViewRes.address);

            _imageList.Images.Add("security", TreeViewRes.security);
            _imageList.Images.Add("authentication", TreeViewRes.authentication);
            _imageList.Images.Add("webSession", TreeViewRes.webSession);
            _imageList.Images.Add("ipEnabling", TreeViewRes.ipEnabling);
            _imageList.Images.Add("remoteCommands", TreeViewRes.remoteCommands);
            _imageList.Images.Add("remoteAccess", TreeViewRes.remoteAccess);
            _imageList.Images.Add("openBlock", TreeViewRes.openBlock);

            _imageList.Images.Add("services", TreeViewRes.services);

            _imageList.Images.Add("webPages", TreeViewRes.webPages);
            _imageList.Images.Add("homePage", TreeViewRes.homePage);
            _imageList.Images.Add("scenarios", TreeViewRes.scenarios);
            _imageList.Images.Add("lights", TreeViewRes.lights);
            _imageList.Images.Add("automation", TreeViewRes.automation);
            _imageList.Images.Add("appliances", TreeViewRes.appliances);
            _imageList.Images.Add("tempControl", TreeViewRes.tempControl);
            _imageList.Images.Add("controlUnits", TreeViewRes.controlUnits);

            _imageList.Images.Add("controlUnit99", TreeViewRes.controlUnit99);
            _imageList.Images.Add("controlUnit4", TreeViewRes.controlUnit4);
            _imageList.Images.Add("zones", TreeViewRes.zones);
            _imageList.Images.Add("programs", TreeViewRes.programs);
            _imageList.Images.Add("scenarioPrgs", TreeViewRes.scenarioPrgs);

            _imageList.Images.Add("notControlledZones", TreeViewRes.notControlledZones);

            _imageList.Images.Add("externalProbes", TreeViewRes.externalProbes);

            _imageList.Images.Add("alarms", TreeViewRes.alarm);
            _imageList.Images.Add("cameras", TreeViewRes.cameras);

            _imageList.Images.Add("emailNotification", TreeViewRes.emailNotification);
            _imageList.Images.Add("answerMachine", TreeViewRes.answerMachine);
            _imageList.Images.Add("myHomePortal", TreeViewRes.myHomePortal);

            // After this the control resolves the image keys given in Nodes.Add against the shared
            // list.
            GetTreeView.ImageList = _imageList;
            GetTreeView.ImageList.TransparentColor = Color.Transparent;

            // Subscribing here means selection events reach the manager as soon as the instance
            // exists, even before InitNodes has filled the collection.
            AssignEventHandlers();
        }

        /// <summary>
        /// Returns the singleton instance for the TreeViewManager class.
        /// If the instance doesn't exist yet, it will be initialized.
        /// </summary>
        /// <param name="treeView">TreeView that must be managed by the TreeViewManager</param>
        /// <returns>Instance of TreeViewManager</returns>
        internal static TreeViewManager GetInstance(TreeView treeView)
        {
            // Ensures two threads calling at once cannot both see a null instance and create two
            // managers.
            lock (_lockObj)
            {
                if (_instance == null)
                {
                    // Only the first call needs a TreeView. Once the instance exists, the argument
                    // is ignored, and a different TreeView passed later does not replace the one
                    // held.
                    if (treeView == null)
                        throw new BTException((int)ErrorCodes.internalError);
                    _instance = new TreeViewManager(treeView);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Releases the TreeViewManager instance
        /// </summary>
        internal static void ReleaseInstance()
        {
            // After this the next GetInstance builds a new manager, which adds the icons again to
            // the static image list.
            _instance = null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Assigns the delegate to the TreeView events
        /// </summary>
        private void AssignEventHandlers()
        {
            GetTreeView.AfterSelect += _treeView_AfterSelect;
        }

        /// <summary>
        /// Event invoked then the selection in the TreeView changes.
        /// </summary>
        /// <param name="sender">TreeView object</param>
        /// <param name="e">Standard TreeViewEventArgs</param>
        private void _treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The TreeNode name is the key given to Nodes.Add in SafeAddChildNode, so it leads
            // back to the owning node. The result is null when no node matches or the collection
            // has not been built yet.
            _selectedNode = GetNodeFromName(e.Node.Name);
            // Handlers receive the resolved node, which can be null as described above.
            TreeViewAfterSelected(_selectedNode);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the last selected BTTreeNode.
        /// </summary>
        /// <value>
        /// Last selected BTTreeNode.
        /// </value>
        internal BTTreeNode SelectedNode
        {
            // Read and written without any locking; the value is whatever the last AfterSelect or
            // setter stored.
            get { return _selectedNode; }
            set { _selectedNode = value; }
        }

        /// <summary>
        /// Gets or sets the managed nodes collection.
        /// </summary>
        /// <value>
        /// Managed nodes.
        /// </value>
        internal List<BTTreeNode> NodeCollection
        {
            // Replacing the list changes what the lookups, the SubNodeBorn insertion and
            // BuildNodes see, but it does not touch the TreeView.
            get { return _nodeCollection; }
            set { _nodeCollection = value; }
        }

        /// <summary>
        /// Gets the count of the managed nodes.
        /// </summary>
        /// <value>
        /// Managed nodes count.
        /// </value>
        internal int NodeNumber
        {
            // Throws NullReferenceException before InitNodes has created the list.
            get { return _nodeCollection.Count; }
        }

        /// <summary>
        /// Gets the TreeView handled by this manager
        /// </summary>
        internal TreeView GetTreeView
        {
            // Read-only; the control is fixed at construction.
            get { return _treeView; }
        }

        #endregion

        #region TreeView building methods

        /// <summary>
        /// Prepares tha tree nodes for the building of the TreeView
        /// </summary>
        internal void InitNodes()
        {
            // Any failure while creating, hooking or linking nodes leaves through the catch below
            // as a BTException.
            try
            {
                // A fresh list on every call, so nodes from an earlier run are not kept in the
                // collection.
                _nodeCollection = new List<BTTreeNode>();

                // The order of the checks below is the order of the collection, which BuildNodes
                // and the SubNodeBorn insertion position depend on.
                if (GenericUtilities.CheckIfNodeEnabled("root"))
                    _nodeCollection.Add(_rootNode = new RootNode());
                if (GenericUtilities.CheckIfNodeEnabled("network"))
                    _nodeCollection.Add(_networkNode = new NetworkNode());
                if (GenericUtilities.CheckIfNodeEnabled("ethernet"))
                    _nodeCollection.Add(_ethernetNode = new EthernetNode());

                if (GenericUtilities.CheckIfNodeEnabled("generalParameters"))
                    _nodeCollection.Add(_generalParametersNode = new GeneralParametersNode());
                if (GenericUtilities.CheckIfNodeEnabled("clock"))
                    _nodeCollection.Add(_clockNode = new ClockNode());
                if (GenericUtilities.CheckIfNodeEnabled("language"))
                    _nodeCollection.Add(_languageNode = new LanguageNode());
                if (GenericUtilities.CheckIfNodeEnabled("univocalIdentifier"))
                    _nodeCollection.Add(_univocalIdentifierNode = new UnivocalIdentifierNode());
                if (GenericUtilities.CheckIfNodeEnabled("address"))
                    _nodeCollection.Add(_addressNode = new AddressNode());

                if (GenericUtilities.CheckIfNodeEnabled("security"))
                    _nodeCollection.Add(_securityNode = new SecurityNode());
                if (GenericUtilities.CheckIfNodeEnabled("authentication"))
                    _nodeCollection.Add(_authenticationNode = new AuthenticationNode());
                if (GenericUtilities.CheckIfNodeEnabled("webSession"))
                    _nodeCollection.Add(_webSessionNode = new WebSessionNode());
                if (GenericUtilities.CheckIfNodeEnabled("ipEnabling"))
                    _nodeCollection.Add(_ipEnablingNode = new IPEnablingNode());
                if (GenericUtilities.CheckIfNodeEnabled("remoteCommandsBlock"))
                    _nodeCollection.Add(_remoteCommandsBlockNode = new RemoteCommandsNode());
                if (GenericUtilities.CheckIfNodeEnabled("remoteAccess"))
                    _nodeCollection.Add(_remoteAccessNode = new RemoteAccessNode());

                // For this and the other paired entries, a node enabled as a whole gets the full
                // class when its entity is enabled, and the Omz variant otherwise; the shared
                // field takes either one.
                if (GenericUtilities.CheckIfNodeEnabled("openBlock"))
                    if (GenericUtilities.CheckIfEntityEnabled("openBlock"))
                        _nodeCollection.Add(_openBlockNode = new OpenBlockNode());
                    else
                        _nodeCollection.Add(_openBlockNode = new OpenBlockOmzNode());

                if (GenericUtilities.CheckIfNodeEnabled("services"))
                    _nodeCollection.Add(_servicesNode = new ServicesNode());

                if (GenericUtilities.CheckIfNodeEnabled("webPages"))
                    _nodeCollection.Add(_webPagesNode = new WebPagesNode());
                if (GenericUtilities.CheckIfNodeEnabled("homePage"))
                    _nodeCollection.Add(_homePageNode = new WebPagesHomePageNode());
                if (GenericUtilities.CheckIfNodeEnabled("scenarios"))
                    if (GenericUtilities.CheckIfEntityEnabled("scenarios"))
                        _nodeCollection.Add(_scenariosNode = new WebPagesScenariosNode());
                    else
                        _nodeCollection.Add(_scenariosNode = new WebPagesScenariosOmzNode());
                if (GenericUtilities.CheckIfNodeEnabled("lights"))
                    if (GenericUtilities.CheckIfEntityEnabled("lights"))
                        _nodeCollection.Add(_lightsNode = new WebPagesLightsNode());
                    else
                        _nodeCollection.Add(_lightsNode = new WebPagesLightsOmzNode());
                if (GenericUtilities.CheckIfNodeEnabled("automation"))
                    if (GenericUtilities.CheckIfEntityEnabled("automation"))
                        _nodeCollection.Add(_automationNode = new WebPagesAutomationNode());
                    else
                        _nodeCollection.Add(_automationNode = new WebPagesAutomationOmzNode());
                if (GenericUtilities.CheckIfNodeEnabled("appliances"))
                    _nodeCollection.Add(_appliancesNode = new WebPagesAppliancesNode());
                if (GenericUtilities.CheckIfNodeEnabled("tempControl"))
                    if (GenericUtilities.CheckIfEntityEnabled("tempControl"))
                        _nodeCollection.Add(_tempControlNode = new WebPagesTempControlNode());
                    else
                        _nodeCollection.Add(_tempControlNode = new WebPagesTempControlOmzNode());

                if (GenericUtilities.CheckIfNodeEnabled("controlUnits"))
                    _nodeCollection.Add(_controlUnitsNode = new WebPagesTempControlUnitsNode());

                if (GenericUtilities.CheckIfNodeEnabled("notControlledZones"))
                    _nodeCollection.Add(_notControlledZonesNode = new WebPagesTempNotControlledZonesNode());

                if (GenericUtilities.CheckIfNodeEnabled("externalProbes"))
                    _nodeCollection.Add(_externalProbesNode = new WebPagesTempExternalProbesNode());
                if (GenericUtilities.CheckIfNodeEnabled("alarms"))
                    if (GenericUtilities.CheckIfEntityEnabled("alarms"))
                        _nodeCollection.Add(_alarmsNode = new WebPagesAlarmsNode());
                    else
                        _nodeCollection.Add(_alarmsNode = new WebPagesAlarmsOmzNode());
                if (GenericUtilities.CheckIfNodeEnabled("cameras"))
                    if (GenericUtilities.CheckIfEntityEnabled("cameras"))
                        _nodeCollection.Add(_camerasNode = new WebPagesCamerasNode());
                    else
                        _nodeCollection.Add(_camerasNode = new WebPagesCamerasOmzNode());

                if (GenericUtilities.CheckIfNodeEnabled("answerMachine"))
                    _nodeCollection.Add(_answerMachineNode = new WebPagesAnswerMachineNode());

                if (GenericUtilities.CheckIfNodeEnabled("emailNotification"))
                    _nodeCollection.Add(_emailNotificationNode = new EmailNotificationNode());
                if (GenericUtilities.CheckIfNodeEnabled("myHomePortal"))
                    _nodeCollection.Add(_myHomePortalNode = new MyHomePortalNode());

                // Dynamic nodes are only hooked here and are initialised later in BuildTreeView,
                // once their TreeNode exists. Every other node initialises at once.
                foreach (BTTreeNode node in _nodeCollection)
                {
                    // The births and deaths raised by a dynamic node update both the collection
                    // and the tree through the two handlers below.
                    if (node is BTDynamicTreeNode)
                    {
                        (node as BTDynamicTreeNode).SubNodeBorn += TreeViewManager_SubNodeBorn;
                        (node as BTDynamicTreeNode).SubNodeDead += TreeViewManager_SubNodeDead;
                    }
                    else node.InitNode();
                }

                // Done in a second pass so that every node already exists when any node links its
                // dependencies.
                foreach (BTTreeNode node in _nodeCollection)
                    node.DefineNodeDependencies();
            }
            catch (Exception exception)
            {
                // Only the stack trace text of the inner exception is passed on, together with the
                // error code.
                throw new BTException((int)ErrorCodes.unableToInitTreeStructure, exception.StackTrace);
            }
        }

        /// <summary>
        /// Builds the nodes of the managed TreeView
        /// </summary>
        internal void BuildNodes()
        {
            // Follows collection order, so the nodes born from dynamic nodes are built straight
            // after their father's earlier subnodes.
            foreach (BTTreeNode node in _nodeCollection)
                node.BuildNode();
        }

        /// <summary>
        /// Delegate callBack for the death of a subNode
        /// Event handler for the SubNodeDead event from a class derived from BTDynamicTreeNode
        /// </summary>
        /// <param name="father">Dead son father</param>
        /// <param name="child">Sonless child</param>
        /// <param name="dummy">No longer used</param>
        private void TreeViewManager_SubNodeDead(BTTreeNode father, BTTreeNode child, bool dummy)
        {
            // A child that is not in the collection is ignored, so a second death notice for the
            // same child does nothing.
            if (!_nodeCollection.Contains(child))
                return;
            // The list entry is removed first, so lookups by name stop finding the child even when
            // no father is given and the TreeNode stays in place.
            _nodeCollection.Remove(child);
            // RemoveChildNode does nothing when the father is null.
            RemoveChildNode(father, child);
        }

        /// <summary>
        /// Delegate callBack for the birth of a subNode
        /// Event handler for the SubNodeBorn event from a class derived from BTDynamicTreeNode
        /// </summary>
        /// <param name="father">Born son father</param>
        /// <param name="child">New born child</param>
        /// <param name="expand">Shell I Expand?</param>
        private void TreeViewManager_SubNodeBorn(BTTreeNode father, BTTreeNode child, bool expand)
        {
            // A dynamic node can have this handler attached both in InitNodes and in
            // SafeAddChildNode, so the check keeps a repeated notice from inserting the child
            // twice.
            if (!_nodeCollection.Contains(child))
            {
                // The father must be in the collection and be a BTDynamicTreeNode. For example, a
                // father at index 20 with SubNodeNumber returning 3 puts the child at index 23,
                // shifting the entry that was there down by one.
                int position = _nodeCollection.IndexOf(father) + (father as BTDynamicTreeNode).SubNodeNumber();
                _nodeCollection.Insert(position, child);
                // The list is updated before the tree, so a selection raised while the TreeNode is
                // added can already find the child by name.
                SafeAddChildNode(father, child, expand);
            }
        }

        /// <summary>
        /// Method that builds the TreeView's root and siblings nodes as described in its 
        /// constructor.
        /// <para>
        /// After adding the nodes to the TreeView, calls the InitNode method of the BTTreeNode for each
        /// of them.
        /// </para>
        /// </summary>
        internal void BuildTreeView()
        {
            // Any failure while adding or initialising is rethrown as a BTException with the
            // unableToBuildTreeStructure code.
            try
            {
                // Clearing first lets the method be called again without leaving the TreeNodes of
                // an earlier build in the control.
                SafeClearNodes();
                // A null father makes this the only top-level node, and every later add searches
                // for its father below it.
                SafeAddChildNode(null, _rootNode, true);

                // Each father is added before its children, since SafeAddChildNode needs the
                // father's TreeNode. A disabled node is a null child and is skipped.
                SafeAddChildNode(_rootNode, _networkNode, true);
                SafeAddChildNode(_networkNode, _ethernetNode, true);

                SafeAddChildNode(_rootNode, _generalParametersNode, true);
                SafeAddChildNode(_generalParametersNode, _clockNode, true);
                SafeAddChildNode(_generalParametersNode, _languageNode, true);
                SafeAddChildNode(_generalParametersNode, _univocalIdentifierNode, true);
                SafeAddChildNode(_generalParametersNode, _addressNode, true);

                SafeAddChildNode(_rootNode, _securityNode, true);
                SafeAddChildNode(_securityNode, _authenticationNode, true);
                SafeAddChildNode(_securityNode, _webSessionNode, true);
                SafeAddChildNode(_securityNode, _ipEnablingNode, true);
                SafeAddChildNode(_securityNode, _remoteCommandsBlockNode, true);
                SafeAddChildNode(_remoteCommandsBlockNode, _remoteAccessNode, true);
                SafeAddChildNode(_remoteCommandsBlockNode, _openBlockNode, true);

                SafeAddChildNode(_rootNode, _servicesNode, true);
                SafeAddChildNode(_servicesNode, _webPagesNode, true);
                SafeAddChildNode(_webPagesNode, _homePageNode, true);
                SafeAddChildNode(_webPagesNode, _scenariosNode, true);
                SafeAddChildNode(_webPagesNode, _lightsNode, true);
                SafeAddChildNode(_webPagesNode, _automationNode, true);
                SafeAddChildNode(_webPagesNode, _appliancesNode, true);

                // With expand false the web pages node is not expanded again by this call, and the
                // three calls below leave the temperature control branch collapsed.
                SafeAddChildNode(_webPagesNode, _tempControlNode, false);
                SafeAddChildNode(_tempControlNode, _controlUnitsNode, false);
                SafeAddChildNode(_tempControlNode, _notControlledZonesNode, false);
                SafeAddChildNode(_tempControlNode, _externalProbesNode, false);
                SafeAddChildNode(_webPagesNode, _alarmsNode, true);
                SafeAddChildNode(_webPagesNode, _camerasNode, true);
                SafeAddChildNode(_webPagesNode, _answerMachineNode, true);
                SafeAddChildNode(_servicesNode, _emailNotificationNode, true);
                SafeAddChildNode(_servicesNode, _myHomePortalNode, true);

                // Needed to build treeview recursively (instead of initializing all nodes from rootnode)
                int count = _nodeCollection.Count;
                // InitNode on a dynamic node can raise SubNodeBorn, which inserts into
                // _nodeCollection. Looping over the list itself would throw when it changes during
                // enumeration, so a snapshot is used, and children born during the loop are not
                // initialised by it.
                BTTreeNode[] storedNodeList = new BTTreeNode[count];
                _nodeCollection.CopyTo(storedNodeList);

                foreach (BTTreeNode node in storedNodeList)
                    node.InitNode();
            }
            catch (Exception exception)
            {
                // Same wrapping as in InitNodes, with its own error code.
                throw new BTException((int)ErrorCodes.unableToBuildTreeStructure, exception.StackTrace);
            }
        }

        /// <summary>
        /// Changes the label of the root node in 
        /// the TreeView.
        /// </summary>
        /// <param name="newLabel">New label to set for the root node</param>
        internal void ChangeTreeRootLabel(string newLabel)
        {
            // Needs BuildTreeView to have run, since the root's TreeNode is set only when it is
            // added to the control.
            _rootNode.GetNodeAttributes().TreeNodeImpl.Text = newLabel;
        }

        /// <summary>
        /// Shows the count in parentheses; same as calling the four-argument overload with
        /// useParenthesis set to true.
        /// </summary>
        internal void SetTreeNodeElementNumber(BTTreeNode treeNode, string originalLabel, int number)
        {
            SetTreeNodeElementNumber(treeNode, originalLabel, number, true);
        }

        /// <summary>
        /// Sets the number of elements of the TreeView node in parenthesis 
        /// </summary>
        /// <param name="treeNode">Subject node</param>
        internal void SetTreeNodeElementNumber(BTTreeNode treeNode, string originalLabel, int number,
                                               bool useParenthesis)
        {
            // The text is reset to the plain label first, so a count shown before never piles up
            // in the text.
            TreeNode node = treeNode.GetNodeAttributes().TreeNodeImpl;
            node.Text = originalLabel;
            Font boldFont;
            // For example, label "Lights" with number 3 becomes "Lights (3) " in bold, trailing
            // space included; with 0 or a negative number the plain "Lights" is shown in regular
            // style.
            if (number > 0)
            {
                // The new font keeps the family and size of the node's own font, or of the
                // control's font when the node has none, and changes only the style.
                boldFont = new Font(node.NodeFont ?? GetTreeView.Font, FontStyle.Bold);
                node.NodeFont = boldFont;

                if (useParenthesis)
                    node.Text = String.Format(CultureInfo.InvariantCulture, "{0} ({1}) ", originalLabel,
                                              number.ToString());
                else
                    node.Text = originalLabel;

                // IsBold is recorded so that SetTreeNodeColor can bring back this style when a
                // node has no errors or warnings.
                treeNode.IsBold = true;
            }
            else
            {
                // Zero or below removes the bold style, and the text keeps the plain label set
                // above.
                Font normalFont = new Font(node.NodeFont ?? GetTreeView.Font, FontStyle.Regular);
                node.NodeFont = normalFont;

                treeNode.IsBold = false;
            }
        }

        /// <summary>
        /// Sets a font style to the specified node
        /// </summary>
        /// <param name="name">Name of the node</param>
        /// <param name="fontStyle">Font style to set</param>
        internal void SetTreeNodeFontStyle(string name, FontStyle fontStyle)
        {
            // The name must match a node exactly; an unknown name gives null and the next line
            // then throws.
            BTTreeNode treeNode = GetNodeFromName(name);
            TreeNode node = treeNode.GetNodeAttributes().TreeNodeImpl;
            Font newFont = new Font(node.NodeFont ?? GetTreeView.Font, fontStyle);
            node.NodeFont = newFont;
            // Setting the same text again makes the control lay out the label for the new font, so
            // a bolder style is not clipped to the old width.
            node.Text = node.Text;
            // Only the bold style counts as bold; italic or underline leave IsBold false.
            treeNode.IsBold = fontStyle == FontStyle.Bold;
        }
        #region TreeNode Properties

        /// <summary>
        /// Colours and styles the node from its validation status: red and bold for any error,
        /// orange and bold for warnings alone, black with the stored IsBold style otherwise.
        /// </summary>
        internal void SetTreeNodeColor(BTTreeNode treeNode, NodeStatus status)
        {
            TreeNode node = treeNode.GetNodeAttributes().TreeNodeImpl;

            // Both lists must be non-null, since their counts are read without checks.
            bool hasErrors = status.Errors.Count > 0;
            bool hasWarnings = status.Warnings.Count > 0;

            // The default keeps the style last recorded in IsBold, which this method reads but
            // never changes.
            Font foreFont = new Font(node.NodeFont ?? GetTreeView.Font,
                                     treeNode.IsBold ? FontStyle.Bold : FontStyle.Regular);

            Color foreColor = Color.Black;

            // For example, 0 errors and 2 warnings give orange, while 1 error and 2 warnings give
            // red, so errors take precedence.
            if (hasWarnings && !hasErrors)
            {
                Font warningFont = new Font(node.NodeFont ?? GetTreeView.Font, FontStyle.Bold);
                foreFont = warningFont;
                foreColor = Color.Orange;
            }
            else if (hasErrors)
            {
                Font errorFont = new Font(node.NodeFont ?? GetTreeView.Font, FontStyle.Bold);
                foreFont = errorFont;
                foreColor = Color.Red;
            }
            // Font and colour are applied together, and the text is set again so the label is laid
            // out with the new font.
            node.NodeFont = foreFont;
            node.ForeColor = foreColor;
            node.Text = node.Text;
        }

        #endregion

        /// <summary>
        /// When called from another thread it runs itself again on the control's thread through
        /// Invoke and waits until the clearing is done.
        /// </summary>
        internal void SafeClearNodes()
        {
            if (GetTreeView.InvokeRequired)
            {
                SafeClearNodesCallBack safeClearNodesCallBack = SafeClearNodes;
                GetTreeView.Invoke(safeClearNodesCallBack);
            }
            else
                GetTreeView.Nodes.Clear();
        }

        /// <summary>
        /// Adds the child's TreeNode under the father's, or at the top level when the father is
        /// null, and expands the father when asked. Calls from other threads are marshalled to the
        /// control's thread and wait for it to finish.
        /// </summary>
        internal void SafeAddChildNode(BTTreeNode father, BTTreeNode child, bool expand)
        {
            if (GetTreeView.InvokeRequired)
            {
                SafeAddChildNodeCallBack safeAddChildNodeCallBack = SafeAddChildNode;
                GetTreeView.Invoke(safeAddChildNodeCallBack, new object[] {father, child, expand});
            }
            else
            {
                // A null child, such as a disabled node, is skipped without error.
                if (child == null)
                    return;

                // The name becomes the TreeNode key that the AfterSelect handler and the lookups
                // by name use to find the node again.
                string name = child.GetNodeAttributes().Name;
                string label = child.GetNodeAttributes().Label;
                string imagekey = child.GetNodeAttributes().ImageKey;

                TreeNode treeNode;
                if (father == null)
                {
                    // A root added here also becomes the node that the expand step below opens.
                    treeNode = GetTreeView.Nodes.Add(name, label, imagekey);
                    _fatherThreeNode = treeNode;
                }
                else
                {
                    // The father must already be in the tree below the root node, which means it
                    // was added by an earlier call.
                    _nodeToSearch = father.GetNodeAttributes().TreeNodeImpl;
                    // Walks the tree from the root and leaves the father's TreeNode in
                    // _fatherThreeNode.
                    FindRecursive(_rootNode.GetNodeAttributes().TreeNodeImpl);
                    treeNode = _fatherThreeNode.Nodes.Add(name, label, imagekey);
                }

                // The selected image uses the same key, so the icon does not change when the node
                // is selected.
                treeNode.SelectedImageKey = child.GetNodeAttributes().ImageKey;

                // Storing the TreeNode here is what lets later calls use this child as a father,
                // and lets the styling methods reach its label.
                child.GetNodeAttributes().TreeNodeImpl = treeNode;
                // This expands the father, not the child, so a child added with expand false stays
                // hidden until its father is opened.
                if (expand)
                    _fatherThreeNode.Expand();

                // Births from this node are then handled too, even when it was not hooked in
                // InitNodes.
                if (child is BTDynamicTreeNode)
                    (child as BTDynamicTreeNode).SubNodeBorn += TreeViewManager_SubNodeBorn;
            }
        }

        /// <summary>
        /// Detaches the child's TreeNode from the control; the collection is not changed here.
        /// </summary>
        internal void RemoveChildNode(BTTreeNode father, BTTreeNode child)
        {
            // Without a father nothing is removed from the control.
            if (father == null)
                return;

            // The node leaves its parent, wherever it hangs (Mono's Nodes.Remove looks at the top level only).
            child.GetNodeAttributes().TreeNodeImpl.Remove();
        }

        /// <summary>
        /// Setting SelectedNode raises AfterSelect when the selection changes, so this also leads
        /// to TreeViewAfterSelected for the root. Calls from other threads are marshalled.
        /// </summary>
        internal void SafeSelectRootNode()
        {
            if (GetTreeView.InvokeRequired)
            {
                SafeSelectRootCallBack safeSelectRootCallBack = SafeSelectRootNode;
                GetTreeView.Invoke(safeSelectRootCallBack);
            }
            else
            {
                // Needs BuildTreeView to have set the root's TreeNode.
                GetTreeView.SelectedNode = _rootNode.GetNodeAttributes().TreeNodeImpl;
            }
        }

        #endregion

        #region Query methods

        /// <summary>
        /// Method employed for retrieving a particular BTTreeNode object; given its name.
        /// </summary>
        /// <param name="nameAndSessionId">Name of the node</param>
        /// <returns>Node with the given name</returns>
        internal BTTreeNode GetNodeFromName(string nameAndSessionId)
        {
            // Any exception in the search, such as the collection not being built yet, is turned
            // into a null result.
            try
            {
                // Exact, case-sensitive comparison; the first match in collection order is
                // returned, or null when none matches.
                return _nodeCollection.Find(node => node.GetNodeAttributes().Name == nameAndSessionId);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns every node whose name contains the given text, in collection order, or null if
        /// the search fails.
        /// </summary>
        internal List<BTTreeNode> GetNodesFromName(string name)
        {
            try
            {
                // String.Contains is ordinal and case-sensitive, so "zone" matches any name
                // holding that exact text. A null argument throws inside the lambda and ends in
                // the catch below.
                return _nodeCollection.FindAll((node) => node.GetNodeAttributes().Name.Contains(name));
            }
            catch
            {
                // Callers get null here, not an empty list, so they must tell a failure apart from
                // no matches.
                return null;
            }
        }

        /// <summary>
        /// Recursive algorithm employed for retrieving a BTTreeNode typed object which in turn is contained in a TreeNode
        /// element of the TreeView.
        /// </summary>
        /// <param name="treeNode">Node to review</param>
        private void FindRecursive(TreeNode treeNode)
        {
            // Nodes are compared by reference, so the match is the very TreeNode stored for the
            // father.
            if (treeNode == _nodeToSearch)
            {
                _fatherThreeNode = treeNode;
                return;
            }

            // The walk does not stop at a match and visits every node below the start. The result
            // is the same, since only the one stored TreeNode can match.
            foreach (TreeNode n in treeNode.Nodes)
            {
                if (n == _nodeToSearch)
                    _fatherThreeNode = n;
                FindRecursive(n);
            }
        }

        #endregion

        #region Navigation methods

        /// <summary>
        /// To re-build a part of the tree without destroying the  ."Dynamic Subnodes"  (i.e: TaskNodes, ScenarioNodes)
        /// </summary>
        /// <param name="node">Node to remove and re-initialize</param>
        internal void RefreshNodesAfterDynamicChange(BTDynamicTreeNode node)
        {
            // Subnodes are removed first, so InitNode starts again from a node that has no dynamic
            // children.
            node.RemoveSubNodes();
            node.InitNode();
        }

        /// <summary>
        /// Gets the Image list for the TreeView, used for setting node images.
        /// </summary>
        /// <param name="key">Key of the specific image we want to get.</param>
        /// <returns> The requested image</returns>
        internal Image GetTreeImage(string key)
        {
            // An unknown key gives null rather than throwing.
            return _imageList.Images[key];
        }

        #endregion

    }
}
