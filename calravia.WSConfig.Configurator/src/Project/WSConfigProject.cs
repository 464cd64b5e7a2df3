/*
 * Holds a parsed project XML document as nested node objects and writes it back as XML text.
 * WSConfigProject is a lock-guarded singleton. Build receives an XmlDocument, stores it in the
 * static _xmlDocument, and creates the version, creator, setup and web-page nodes. Their
 * constructors read their own sections through fixed XPath names and build child nodes only for
 * the entities that GenericUtilities.CheckIfEntityEnabled reports as enabled. Parse asks each node
 * for its text through INodeEntity.Parse and joins the results in a fixed order, while the typed
 * properties search these node lists, so they work only after Build and return null or throw for
 * entities that were not built.
 */
namespace calravia.WSConfig.Configurator.Project {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using System.Xml;
	using System.Windows.Forms;

	using CalraVia.Core;
	using CalraVia.Core.Utils;
	using CalraVia.Core.Exceptions;
	using CalraVia.Core.Resources;
	using CalraVia.Configurators.Common.Entities;
	using CalraVia.Configurators.Common.Entities.Misc;
	using CalraVia.Configurators.Common.Entities.WebPages;

	using calravia.WSConfig.Configurator.Utilities;
	using calravia.WSConfig.Configurator.Resources.Languages;
	using calravia.WSConfig.Configurator.StaticManagers;

	using CalraVia.GUI.CommonComponents;
	using CalraVia.GUI.CommonComponents.Plugins.AutomationAddress;
	using CalraVia.GUI.CommonComponents.Plugins.OpenFrame;
	using calravia.WSConfig.Common.StaticManagers;

	/// <summary>
	/// Oggetto contenente tutti i dati legati all'xml di progetto.
	/// </summary>
	internal class WSConfigProject {

		#region delegates and events

		/// <summary>
		/// Raised with no arguments by ReportModifications; it stays null until a handler
		/// subscribes.
		/// </summary>
		internal event ProjectModifiedEventHandler ProjectModified;

		#endregion

		#region membri privati

		/// <summary>
		/// Shared monitor for GetInstance, so concurrent first calls create a single instance.
		/// </summary>
		private readonly static object _lockObj = new object();

		/// <summary>
		/// Indentation prefixes for the first, second and third nesting levels, prepended by the
		/// nested Parse methods; deeper lines combine tripleSpace twice.
		/// </summary>
		private const string space = "";
		private const string doubleSpace = "";
		private const string tripleSpace = "";

		#endregion

		#region metodi privati

		/// <summary>
		/// Reached only through GetInstance. The name goes into the static _projectName, which
		/// Build prefers over the nome element of the document unless it is null or empty.
		/// </summary>
		private WSConfigProject(String projectName) {
			_projectName = projectName;
		}

		/// <summary>
		/// Sort comparison used by HomePageNode after loading. A wind detector paired with a lux
		/// level detector returns -1 and the reverse pairing returns 1, so all wind detectors come
		/// before all lux level detectors. Any other pairing, including two detectors of the same
		/// kind, falls back to comparing their Id values.
		/// </summary>
		private static int CompareDetector(Detector x, Detector y) {
			if (x is WindDetector && (y is LuxLevelDetector))
				return-1;
			if (x is LuxLevelDetector && y is WindDetector)
				return 1;

			return x.Id.CompareTo(y.Id);
		}

		#endregion

		#region membri pubblici

		#region property

		/// <summary>
		/// AppName and AppVersion, like the node properties below, can be set from outside but read
		/// only inside this class. Build fills XmlVersion, CreatorSW and Setup, which Parse and the
		/// typed lookups then read.
		/// </summary>
		internal String AppName { private get; set; }
		internal XmlVersionNode XmlVersion { private get; set; }
		internal String AppVersion { private get; set; }
		internal CreatorSWNode CreatorSW { private get; set; }
		internal SetupNode Setup { private get; set; }
		/// <summary>
		/// Readable from outside because HomePageNode reaches GetFirstFreeAddress through
		/// AppHelper.GetProject().WebPages.
		/// </summary>
		internal WebPagesNode WebPages { get; set; }

		/// <summary>
		/// Read and written through the GeneralNode found in Setup.NodeList. That node exists only
		/// when the "general" entity is enabled; otherwise the cast yields null and the member
		/// access throws NullReferenceException. The setter also refreshes the static _projectName,
		/// so a later Build keeps the new name instead of the one in the document.
		/// </summary>
		internal string ProjectName {
			get {
				return ((GeneralNode)Setup.NodeList.Find(delegate(INodeEntity n){ return n is GeneralNode; })).ProjectName;
			}
			set {
				((GeneralNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is GeneralNode; })).ProjectName = value;
				_projectName = value;
			}
		}

		/// <summary>
		/// Two-level lookup: first the GeneralNode in Setup, then the LanguageNode in its list. The
		/// as cast gives null when the language entity is disabled, while a missing GeneralNode
		/// throws. Build uses this property for new projects.
		/// </summary>
		internal LanguageNode Language {
			get {
				return ((GeneralNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is GeneralNode; })).NodeList.Find(delegate(INodeEntity n) {return n is LanguageNode;}) as LanguageNode;
			}
		}

		/// <summary>
		/// Same two-level lookup as Language, returning the ClockNode, or null when the clock
		/// entity is disabled.
		/// </summary>
		internal ClockNode Clock {
			get
			{
				return ((GeneralNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is GeneralNode; })).NodeList.Find(delegate(INodeEntity n) { return n is ClockNode; }) as ClockNode;
			}
		}

		#region ethernet

		/// <summary>
		/// SetupNode adds an EthernetNode unconditionally, so after Build the outer cast succeeds
		/// and the result is null only when the lan entity was not enabled. Email and SafeCamera
		/// below follow the same pattern.
		/// </summary>
		internal LanNode Lan {
			get {
				return ((EthernetNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is EthernetNode; })).NodeList.Find(delegate(INodeEntity n) { return n is LanNode; }) as LanNode;
			}
		}

		internal EmailNode Email {
			get {
				return ((EthernetNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is EthernetNode; })).NodeList.Find(delegate(INodeEntity n) { return n is EmailNode; }) as EmailNode;
			}
		}

		internal SafeCamerasNode SafeCamera {
			get {
				return ((EthernetNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is EthernetNode; })).NodeList.Find(delegate(INodeEntity n) { return n is SafeCamerasNode; }) as SafeCamerasNode;
			}
		}

		#endregion

		#region scs

		/// <summary>
		/// SCSNode is always present in Setup. The result is null when piAddress was not enabled,
		/// and in that case SCSNode.Parse writes no indirizzo_pi element.
		/// </summary>
		internal PiAddressNode PiAddress {
			get {
				return ((SCSNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is SCSNode; })).NodeList.Find(delegate(INodeEntity n) { return n is PiAddressNode; }) as PiAddressNode;
			}
		}
		#endregion

		#region securiry

		/// <summary>
		/// SetupNode always creates SecurityNode. Each of the four security lookups returns null
		/// when its entity was not enabled.
		/// </summary>
		internal PasswordOpenNode PasswordOpen {
			get {
				return ((SecurityNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is SecurityNode; })).NodeList.Find(delegate(INodeEntity n) { return n is PasswordOpenNode; }) as PasswordOpenNode;
			}
		}

		internal IpEnablingNode IpEnabling {
			get {
				return ((SecurityNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is SecurityNode; })).NodeList.Find(delegate(INodeEntity n) { return n is IpEnablingNode; }) as IpEnablingNode;
			}
		}

		internal RemoteAccessNode RemoteAccess {
			get {
				return ((SecurityNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is SecurityNode; })).NodeList.Find(delegate(INodeEntity n) { return n is RemoteAccessNode; }) as RemoteAccessNode;
			}
		}

		/// <summary>
		/// Matches both variants. Because OpenBlockOmzNode derives from OpenBlockNode, the as cast
		/// returns whichever one SecurityNode built.
		/// </summary>
		internal OpenBlockNode OpenBlock {
			get {
				return ((SecurityNode)Setup.NodeList.Find(delegate(INodeEntity n) { return n is SecurityNode; })).NodeList.Find(delegate(INodeEntity n) { return n is OpenBlockNode || n is OpenBlockOmzNode; }) as OpenBlockNode;
			}
		}
		#endregion

		#region key objects

		/// <summary>
		/// Direct children of Setup. KeyObjects, AnswerService and MyHomePortal are null when their
		/// entities are disabled, because SetupNode adds them only conditionally.
		/// </summary>
		internal KeyObjectsNode KeyObjects {
			get {
				return Setup.NodeList.Find(delegate(INodeEntity n) { return n is KeyObjectsNode; }) as KeyObjectsNode;
			}
		}
		#endregion

		#region answer service

		internal AnswerServiceNode AnswerService {
			get {
				return Setup.NodeList.Find(delegate(INodeEntity n) { return n is AnswerServiceNode; }) as AnswerServiceNode;
			}
		}
		#endregion

		#region my home portal

		internal MyHomePortalNode MyHomePortal {
			get {
				return Setup.NodeList.Find(delegate(INodeEntity n) { return n is MyHomePortalNode; }) as MyHomePortalNode;
			}
		}
		#endregion

		#region web pages
		/// <summary>
		/// Web-page lookups search WebPages.NodeList, so they need Build to have run. Each returns
		/// null for an entity that was not enabled.
		/// </summary>
		internal ToSessionNode ToSession {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is ToSessionNode; }) as ToSessionNode;
			}
		}

		internal UsersNode Users {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is UsersNode; }) as UsersNode;
			}
		}

		internal HomePageNode HomePage {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is HomePageNode; }) as HomePageNode;
			}
		}

		/// <summary>
		/// The Omz variants of scenarios, lights, automation, temperature control and alarms derive
		/// from the standard classes, so each of these lookups accepts either type and the cast
		/// keeps the match. At most one of each pair is built, because WebPagesNode checks the
		/// standard entity first and uses else if for the Omz one.
		/// </summary>
		internal ScenariosNode Scenarios {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is ScenariosNode || n is ScenariosOmzNode; }) as ScenariosNode;
			}
		}

		internal LightsNode Lights {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is LightsNode || n is LightsOmzNode; }) as LightsNode;
			}
		}

		internal AutomationNode Automation {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is AutomationNode || n is AutomationOmzNode; }) as AutomationNode;
			}
		}

		internal TempControlNode TempControl {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is TempControlNode || n is TempControlOmzNode; }) as TempControlNode;
			}
		}

		internal AlarmsNode Alarms {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is AlarmsNode || n is AlarmsOmzNode; }) as AlarmsNode;
			}
		}

		/// <summary>
		/// CamerasOmzNode does not derive from CamerasNode, so the two camera variants have
		/// separate lookups and at most one of them returns a value.
		/// </summary>
		internal CamerasNode Cameras {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is CamerasNode; }) as CamerasNode;
			}
		}

		internal CamerasOmzNode CamerasOmz {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is CamerasOmzNode; }) as CamerasOmzNode;
			}
		}

		internal AppliancesNode Appliances {
			get {
				return WebPages.NodeList.Find(delegate(INodeEntity n) { return n is AppliancesNode; }) as AppliancesNode;
			}
		}
		#endregion
		#endregion

		#region metodi

		/// <summary>
		/// Returns the existing instance when there is one and ignores projectName, so the name
		/// takes effect only on the first call after start-up or after ResetProject. The lock keeps
		/// two threads from both seeing null and constructing twice.
		/// </summary>
		internal static WSConfigProject GetInstance(string projectName) {
			lock (_lockObj) {
				return _instance ?? (_instance = new WSConfigProject(projectName));
			}
		}

		/// <summary>
		/// Consente di resettare il progetto e liberare spazio in memoria.
		/// </summary>
		public static void ResetProject() {
			// Clears only the singleton reference. The static _xmlDocument and _projectName keep
			// their values until the next Build or construction replaces them, and the next
			// GetInstance call builds a fresh instance.
			_instance = null;
		}

		/// <summary>
		/// Returns false when nobody has subscribed, so callers can tell whether the change was
		/// delivered; otherwise it raises ProjectModified and returns true.
		/// </summary>
		internal bool ReportModifications() {
			if (ProjectModified == null) {
				return false;
			}

			ProjectModified();
			return true;
		}

		/// <summary>
		/// Genera l'xml di progetto a partire dai membri correnti dell'istanza della classe.
		/// </summary>
		/// <param name="xmlDocument">Documento Xml di progetto da creare.</param>
		/// <param name="isNew"></param>
		internal void Build(XmlDocument xmlDocument, bool isNew) {
			// The order matters. _xmlDocument is stored first because SCSNode.Parse later reads
			// values straight from it, and _projectName is settled before SetupNode passes it to
			// GeneralNode. Node constructors throw BTException internalError on missing sections;
			// those and any other failure here are logged and replaced by BTException
			// thinConsistentProject, without the original exception attached.
			try {

				_xmlDocument = xmlDocument;

				XmlVersion = new XmlVersionNode(_xmlDocument.SelectSingleNode("configuratore/ver_xml"));
				CreatorSW = new CreatorSWNode(AppAttributes.SoftwareFriendlyName, AppAttributes.AppVersion);
				// A name already given through GetInstance or the ProjectName setter wins. Only a
				// null or empty name falls back to configuratore/setup/generale/nome.
				_projectName = String.IsNullOrEmpty(_projectName) ? _xmlDocument.SelectSingleNode("configuratore/setup/generale/nome").InnerText : _projectName;
				Setup = new SetupNode(AppAttributes.DeviceFriendlyName, _projectName, _xmlDocument.SelectSingleNode("configuratore/setup"));
				WebPages = new WebPagesNode(_xmlDocument.SelectSingleNode("configuratore/pagine_web"));

				// For a new project the language node takes the application language with hyphens
				// turned into underscores, so a value such as "zh-CN" becomes "zh_CN", the form
				// LanguageNode recognises. If the language or general entity is disabled, the
				// lookup fails and so does the whole Build.
				if (isNew) {
					Language.LangCode = GenericUtilities.AppLanguage.Replace('-', '_');
				}

				// Writes the incoming document, not the output of Parse, to conf.xml in the
				// application's temp folder with UTF-8 encoding.
				string path = System.IO.Path.Combine(AppFolderManager.GetFolder(FolderTypes.Temp), "conf.xml");
				BTUtil.WriteXMLToFile(xmlDocument, path, BTUtil.XMLSupportedEncoding.UTF8, false);
			}
			catch(Exception ex) {
				LogManager.LogException(ex, "[WSConfigProject][Build]");
				throw new BTException((int)ErrorCodes.thinConsistentProject);
			}
		}

		/// <summary>
		/// Effettua il parsing dell'xml di progetto.
		/// </summary>
		/// <returns>Ritorna una stringa contenente il testo parsato.</returns>
		internal String Parse() {
			// Joins the sections in document order: version, creator, setup and web pages, each
			// followed by a line break. No enclosing root element is written here. The method
			// needs Build first, since the node properties are null before it. Any exception,
			// including one from a child Parse, is logged and turned into BTException
			// thinConsistentProject.
			try {

				LogManager.Log("[WSConfigProject][Parse]");

				StringBuilder sb = new StringBuilder();

				sb.AppendLine(this.XmlVersion.Parse());
				sb.AppendLine(this.CreatorSW.Parse());
				sb.AppendLine(this.Setup.Parse());
				sb.AppendLine(this.WebPages.Parse());

				return sb.ToString();
			}
			catch (Exception exception) {
				LogManager.LogException(exception, "[WSConfigProject][Parse]");
				throw new BTException((int)ErrorCodes.thinConsistentProject);
			}
		}

		#endregion
		#endregion

		#region nodi

		#region documento

		#region sezione xml_version

		/// <summary>
		/// Keeps the text of configuratore/ver_xml unchanged and writes it back in Parse. A missing
		/// element makes node null, and the resulting NullReferenceException becomes BTException
		/// internalError.
		/// </summary>
		internal class XmlVersionNode : INodeEntity {

			#region membri pubblici
			internal String Version;
			#endregion

			#region .ctors
			internal XmlVersionNode(XmlNode node) {
				try {
					Version = node.InnerText;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.Append("<ver_xml>" + Version + "</ver_xml>");

				return sb.ToString();
			}
			#endregion

		}

		#endregion

		#region sezione creator_sw

		/// <summary>
		/// Build fills this node from AppAttributes rather than from the document, so the saved
		/// creator section names the application that saved the project.
		/// </summary>
		internal class CreatorSWNode : INodeEntity {

			#region membri pubblici
			internal String AppName;
			internal String AppVersion;
			#endregion

			#region .ctors
			internal CreatorSWNode(String appName, String appVersion) {
				try {
					AppName = appName;
					AppVersion = appVersion;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				// Inner lines end with AppendLine, but the closing tag uses Append so the parent
				// can add its own line break without leaving a blank line.
				sb.AppendLine(space + "<creator_sw>");
				sb.AppendLine(doubleSpace + "<name>" + AppName + "</name>");
				sb.AppendLine(doubleSpace + "<ver_sw>" + AppVersion + "</ver_sw>");
				sb.Append(space + "</creator_sw>");

				return sb.ToString();
			}
			#endregion
		}

		#endregion

		#region sezione setup

		/// <summary>
		/// The order of NodeList sets the output order of Parse. ServiceNode must be added before
		/// AnswerServiceNode, because the latter receives it through a Find on this list. Ethernet,
		/// SCS, security and service nodes are always created; the others depend on enabled
		/// entities. KeyObjectsNode has no try block of its own, so its failures land in this catch
		/// as well.
		/// </summary>
		internal class SetupNode : INodeEntity {

			#region membri pubblici
			internal List<INodeEntity> NodeList = new List<INodeEntity>();
			#endregion

			#region .ctors
			internal SetupNode(string deviceName, string projectName, XmlNode node) {
				try {
					if (GenericUtilities.CheckIfEntityEnabled("general")) {
						NodeList.Add(new GeneralNode(deviceName, projectName, node.SelectSingleNode("generale")));
					}
					NodeList.Add(new EthernetNode(node.SelectSingleNode("ethernet")));
					NodeList.Add(new SCSNode(node.SelectSingleNode("scs")));
					NodeList.Add(new SecurityNode(node.SelectSingleNode("sicurezza")));
					NodeList.Add(new ServiceNode(node.SelectSingleNode("servizi")));

					if (GenericUtilities.CheckIfEntityEnabled("answerService")) {
						NodeList.Add(new AnswerServiceNode(node.SelectSingleNode("segreteria"),(ServiceNode)NodeList.Find(delegate(INodeEntity n) { return n is ServiceNode; })));
					}

					if (GenericUtilities.CheckIfEntityEnabled("keyObjects")) {
						NodeList.Add(new KeyObjectsNode(node.SelectSingleNode("keyobjects")));
					}

					if (GenericUtilities.CheckIfEntityEnabled("myHomePortal")) {
						NodeList.Add(new MyHomePortalNode(node.SelectSingleNode("mhe")));
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			/// <summary>
			/// Children that return an empty string are left out: EthernetNode and SecurityNode
			/// when they have no children, and MyHomePortalNode when its mode is "0".
			/// ServiceNode.Parse consults the project returned by AppHelper.GetProject while
			/// producing its text.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine("<setup>");

				foreach (INodeEntity node in NodeList) {
					String temp = node.Parse();

					//per poter gestire i nodi vuoti
					if (String.IsNullOrEmpty(temp) == false) {
						sb.AppendLine(temp);
					}
				}

				sb.Append("</setup>");

				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// DeviceName comes from AppAttributes.DeviceFriendlyName through Build, not from the
		/// modello element, so Parse writes the running application's device name. Language and
		/// clock children are created only for enabled entities and are written in that order after
		/// modello and nome.
		/// </summary>
		internal class GeneralNode : INodeEntity {

			#region membri pubblici

			internal String DeviceName;
			internal String ProjectName;
			internal List<INodeEntity> NodeList = new List<INodeEntity>();

			#endregion

			#region .ctors

			internal GeneralNode(String deviceName, String projectName, XmlNode node) {
				try {

					DeviceName = deviceName;
					ProjectName = projectName;

					if (GenericUtilities.CheckIfEntityEnabled("language")) {
						NodeList.Add(new LanguageNode(node.SelectSingleNode("language")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("clock")) {
						NodeList.Add(new ClockNode(node.SelectSingleNode("clock")));
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			#endregion

			#region metodi

			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<generale>");
				sb.AppendLine(doubleSpace + "<modello>" + DeviceName + "</modello>");
				sb.AppendLine(doubleSpace + "<nome>" + ProjectName + "</nome>");

				foreach (INodeEntity node in NodeList) {
					sb.AppendLine(node.Parse());
				}

				sb.Append(space + "</generale>");

				return sb.ToString();
			}

			#endregion
		}

		/// <summary>
		/// Groups the lan, email and secure_cam children. When none of those entities is enabled,
		/// Parse returns an empty string and SetupNode leaves out the ethernet element entirely.
		/// </summary>
		internal class EthernetNode : INodeEntity {
			#region membri pubblici
			internal List<INodeEntity> NodeList = new List<INodeEntity>();
			#endregion

			#region .ctors
			internal EthernetNode(XmlNode node) {
				try {
					if (GenericUtilities.CheckIfEntityEnabled("lan")) {
						NodeList.Add(new LanNode(node.SelectSingleNode("lan")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("email")) {
						NodeList.Add(new EmailNode(node.SelectSingleNode("email")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("safeCameras")) {
						NodeList.Add(new SafeCamerasNode(node.SelectSingleNode("secure_cam")));
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {

				StringBuilder sb = new StringBuilder();

				if (NodeList.Count == 0) {
					return sb.ToString();
				}

				sb.AppendLine(space + "<ethernet>");

				foreach (INodeEntity node in NodeList) {
					sb.AppendLine(node.Parse());
				}

				sb.Append(space + "</ethernet>");

				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// Keeps only the optional indirizzo_pi child as a node; every other coordinate value is
		/// written from the stored document.
		/// </summary>
		internal class SCSNode : INodeEntity {
			#region membri pubblici
			internal List<INodeEntity> NodeList = new List<INodeEntity>();
			#endregion

			#region .ctors
			internal SCSNode(XmlNode node) {
				try {
					if (GenericUtilities.CheckIfEntityEnabled("piAddress")) {
						NodeList.Add(new PiAddressNode(node.SelectSingleNode("coordinate_scs/indirizzo_pi")));
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<scs>");
				sb.AppendLine(doubleSpace + "<coordinate_scs>");
				// These values are read from the static _xmlDocument at parse time rather than
				// from fields, so they are written back exactly as they were in the document given
				// to Build. A missing path throws NullReferenceException, which
				// WSConfigProject.Parse turns into BTException.
				sb.AppendLine(tripleSpace + "<ack_scs>" + _xmlDocument.SelectSingleNode("configuratore/setup/scs/coordinate_scs/ack_scs").InnerText + "</ack_scs>");
				sb.AppendLine(tripleSpace + "<mylevel>" + _xmlDocument.SelectSingleNode("configuratore/setup/scs/coordinate_scs/mylevel").InnerText + "</mylevel>");
				sb.AppendLine(tripleSpace + "<diag_addr>" + _xmlDocument.SelectSingleNode("configuratore/setup/scs/coordinate_scs/diag_addr").InnerText + "</diag_addr>");
				
				if (NodeList.Count != 0) { //l'indirizzo dlle pi vuoto per gestire il caso di OMZ.anywhere
					sb.AppendLine(NodeList[0].Parse());
				}
				
				sb.AppendLine(doubleSpace + "</coordinate_scs>");
				sb.AppendLine(doubleSpace + "<coordinate_scs_ai>");
				sb.AppendLine(tripleSpace + "<ack_scs>" + _xmlDocument.SelectSingleNode("configuratore/setup/scs/coordinate_scs_ai/ack_scs").InnerText + "</ack_scs>");
				sb.AppendLine(tripleSpace + "<scs_addr>" + _xmlDocument.SelectSingleNode("configuratore/setup/scs/coordinate_scs_ai/scs_addr").InnerText + "</scs_addr>");
				sb.AppendLine(doubleSpace + "</coordinate_scs_ai>");
				sb.Append(space + "</scs>");
				
				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// Holds the password, IP enabling, remote access and open block children. openBlock is
		/// tested before openBlockOmz, so at most one open block node is created even if both are
		/// enabled; both variants read bloccoopen.
		/// </summary>
		internal class SecurityNode : INodeEntity {
			#region membri pubblici
			internal List<INodeEntity> NodeList = new List<INodeEntity>();
			#endregion

			#region .ctors
			internal SecurityNode(XmlNode node) {
				try {
					if (GenericUtilities.CheckIfEntityEnabled("passwordOpen")) {
						NodeList.Add(new PasswordOpenNode(node.SelectSingleNode("pwd_open")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("ipEnabling")) {
						NodeList.Add(new IpEnablingNode(node.SelectSingleNode("abilita_ip")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("remoteAccess")) {
						NodeList.Add(new RemoteAccessNode(node.SelectSingleNode("remoteaccess")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("openBlock")) {
						NodeList.Add(new OpenBlockNode(node.SelectSingleNode("bloccoopen")));
					}
					else if (GenericUtilities.CheckIfEntityEnabled("openBlockOmz")) {
						NodeList.Add(new OpenBlockOmzNode(node.SelectSingleNode("bloccoopen")));
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			/// <summary>
			/// An empty list gives an empty string, which SetupNode skips, so no sicurezza element
			/// appears.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				if (NodeList.Count == 0) {
					return sb.ToString();
				}

				sb.AppendLine(space + "<sicurezza>");

				foreach (INodeEntity node in NodeList) {
					sb.AppendLine(node.Parse());
				}

				sb.Append(space + "</sicurezza>");

				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// AnsweringService is read only when answerService is enabled. Otherwise it stays null and
		/// Parse leaves out abil_segreteria. The portal flag is not stored but computed at Parse
		/// time.
		/// </summary>
		internal class ServiceNode : INodeEntity {
			#region membri pubblici
			internal String WebPages;
			internal String AnsweringService;
			#endregion

			#region .ctors
			internal ServiceNode(XmlNode node) {
				try {
					WebPages = node.SelectSingleNode("abil_pagine_web").InnerText;

					if (GenericUtilities.CheckIfEntityEnabled("answerService")) {
						AnsweringService = node.SelectSingleNode("abil_segreteria").InnerText;
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<servizi>");
				sb.AppendLine(doubleSpace + "<abil_pagine_web>" + WebPages + "</abil_pagine_web>");

				if (String.IsNullOrEmpty(AnsweringService) == false) {
					sb.AppendLine(doubleSpace + "<abil_segreteria>" + AnsweringService + "</abil_segreteria>");
				}

				// abil_portale is "1" only when myHomePortal is enabled and the project's
				// MyHomePortal node has mode "1", which its constructor sets when an mhe element
				// existed. The && short-circuits, so the MyHomePortal lookup happens only when the
				// entity is enabled and the node therefore exists.
				String MyHomePortalValue = "0";

				if ((GenericUtilities.CheckIfEntityEnabled("myHomePortal") == true) &&
					(AppHelper.GetProject().MyHomePortal.PortalEnablingMode == "1")) {
					MyHomePortalValue = "1";
				}

				sb.AppendLine(doubleSpace + "<abil_portale>" + MyHomePortalValue + "</abil_portale>");
				sb.Append(space + "</servizi>");

				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// Reads six fixed children, then one addpeN, videopeN and livellopeN triple per entrance
		/// panel. The ServiceNode reference is kept for callers through Service.
		/// </summary>
		internal class AnswerServiceNode : INodeEntity {
			#region membri pubblici
			internal String Aux;
			internal String AddressLight;
			internal String Message;
			internal String NFoto;
			internal String EmailSentEthernet;
			internal String EmailSentModem;
			#endregion

			#region membri privati
			readonly ServiceNode _service;
			readonly List<EntrancePanel> _entrancePanels = new List<EntrancePanel>();
			#endregion

			#region .ctors
			internal AnswerServiceNode(XmlNode node, ServiceNode service) {
				try {
					_service = service;
					Aux = node.SelectSingleNode("aux").InnerText;
					AddressLight = node.SelectSingleNode("addr_spia").InnerText;
					Message = node.SelectSingleNode("messaggio").InnerText;
					NFoto = node.SelectSingleNode("nfoto").InnerText;
					EmailSentEthernet = node.SelectSingleNode("invioemaileth").InnerText;
					EmailSentModem = node.SelectSingleNode("invioemailmodem").InnerText;

					// The panel count comes from the children after the six fixed ones, three per
					// panel, using integer division. For example, 12 children give (12 - 6) / 3 =
					// 2 panels, read from addpe1 and addpe2, and a 13th child still gives 2.
					int i = (node.ChildNodes.Count - 6) / 3;

					for (int j = 1; j <= i; j++) {
						EntrancePanel entrancePanel = new EntrancePanel(node.SelectSingleNode("addpe" + j).InnerText);
						entrancePanel.SurvCameraPresence = node.SelectSingleNode("videope" + j).InnerText;
						entrancePanel.Level = node.SelectSingleNode("livellope" + j).InnerText;
						_entrancePanels.Add(entrancePanel);
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi pubblici

			/// <summary>
			/// Returns the live list, so additions and removals by callers change what Parse
			/// writes.
			/// </summary>
			public List<EntrancePanel> EntrancePanels {
				get {
					return this._entrancePanels;
				}
			}

			public ServiceNode Service { get { return _service; } }

			#endregion

			#region metodi interni

			/// <summary>
			/// Adds a panel at the lowest free address. GetEntrancePanelFreeNumber yields -1 when
			/// addresses 0 to 95 are all taken, and that -1 is passed on as it is.
			/// </summary>
			internal void AddEntrancePanel() {
				EntrancePanels.Add(new EntrancePanel(GetEntrancePanelFreeNumber()));
			}

			#endregion

			#region metodi privati

			/// <summary>
			/// Scans 0 to 95 and returns the first value that no panel address equals, ignoring
			/// levels; for example, addresses 0, 1 and 3 give 2. Every Address must parse as an
			/// integer, or Int32.Parse throws FormatException. iRef gives the delegate its own copy
			/// of the loop value.
			/// </summary>
			int GetEntrancePanelFreeNumber() {
				for (int i = 0; i <= 95; i++) {
					int iRef = i;
					if (_entrancePanels.Exists(delegate(EntrancePanel ep) { return Int32.Parse(ep.Address) == iRef; }) == false) {
						return i;
					}
				}

				return -1;
			}

			/// <summary>
			/// A match needs both the numeric address and the level string, so the same address on
			/// another level counts as unused.
			/// </summary>
			internal bool CheckIfEntrancePanelAddressUsed(int address, String level) {
				return _entrancePanels.Exists(delegate(EntrancePanel ep) { return Int32.Parse(ep.Address) == address && ep.Level == level; });
			}

			/// <summary>
			/// Produces a readable description of addr_spia through AutomationAddressUtility set up
			/// for point-to-point addresses. An empty address returns an empty string without
			/// creating the plugin.
			/// </summary>
			internal string FromXmlAddress() {
				if (String.IsNullOrEmpty(AddressLight) == false) {
					AutomationAddressUtility plugin = new AutomationAddressUtility(GenericUtilities.AppLanguage, ((BTResourceManager)Lang.ResXResourceManager).TextID, LogManager.GetLogLevel(), AddressType.PointToPoint, true, false, true);
					ArrayList values = new ArrayList();
					values.Add(AddressLight);
					plugin.SetValues(values);
					return plugin.GetDescription();
				}
				return String.Empty;
			}

			/// <summary>
			/// The value "1" uses the single-photo format with count 1; any other value is passed
			/// unchanged to the other format. A formatting failure returns an empty string instead
			/// of propagating.
			/// </summary>
			internal string FromXmlNFoto() {
				try {
					if (NFoto == "1") {
						return Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index1Format(1);
					}

					return Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234Format(NFoto);
				}
				catch {
					return String.Empty;
				}
			}

			/// <summary>
			/// Maps the grid index to the stored value: 0 gives "1", 1 gives "4", 2 gives "8" and 3
			/// gives "16". Any other index leaves NFoto unchanged. FromXmlNFoto is the reverse
			/// direction.
			/// </summary>
			internal void ToXmlNFoto(int index) {
				switch (index) {
					case 0:
						this.NFoto = "1";
						break;
					case 1:
						this.NFoto = "4";
						break;
					case 2:
						this.NFoto = "8";
						break;
					case 3:
						this.NFoto = "16";
						break;
				}
			}

			#endregion

			#region IParsableXmlNode Members

			public String Parse() {

				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<segreteria>");

				sb.AppendLine(doubleSpace + "<aux>" + this.Aux + "</aux>");
				sb.AppendLine(doubleSpace + "<addr_spia>" + this.AddressLight + "</addr_spia>");

				// An empty message keeps an empty element. Any other value, null included, is
				// written as the fixed file name messaggio.wav rather than the stored text.
				if (this.Message == String.Empty) {
					sb.AppendLine(doubleSpace + "<messaggio></messaggio>");
				}
				else {
					sb.AppendLine(doubleSpace + "<messaggio>" + "messaggio.wav" + "</messaggio>");
				}

				sb.AppendLine(doubleSpace + "<nfoto>" + this.NFoto + "</nfoto>");
				sb.AppendLine(doubleSpace + "<invioemaileth>" + this.EmailSentEthernet + "</invioemaileth>");
				sb.AppendLine(doubleSpace + "<invioemailmodem>" + this.EmailSentModem + "</invioemailmodem>");

				// Panels are renumbered from their list position, so after removals or reordering
				// the tags stay consecutive from 1. The write order (addpe, livellope, videope)
				// differs from the read order, but the constructor finds each element by name.
				foreach (EntrancePanel entrancePanel in _entrancePanels) {
					sb.AppendLine(doubleSpace + String.Format("<addpe{0}>", (_entrancePanels.IndexOf(entrancePanel) + 1)) + entrancePanel.GetAddress() + String.Format("</addpe{0}>", (_entrancePanels.IndexOf(entrancePanel) + 1)));
					sb.AppendLine(doubleSpace + String.Format("<livellope{0}>", (_entrancePanels.IndexOf(entrancePanel) + 1)) + entrancePanel.Level + String.Format("</livellope{0}>", (_entrancePanels.IndexOf(entrancePanel) + 1)));
					sb.AppendLine(doubleSpace + String.Format("<videope{0}>", (_entrancePanels.IndexOf(entrancePanel) + 1)) + entrancePanel.SurvCameraPresence + String.Format("</videope{0}>", (_entrancePanels.IndexOf(entrancePanel) + 1)));
				}

				sb.Append(space + "</segreteria>");

				return sb.ToString();
			}

			#endregion
		}

		/// <summary>
		/// This is the only setup child that accepts a missing section. SetupNode passes the mhe
		/// element; when it is null the mode becomes "0" and every other field stays empty. When it
		/// is present the mode is "1", and addr, id_code, email/smtp, email/email_dest and
		/// ev_spont/aux are all required.
		/// </summary>
		internal class MyHomePortalNode : INodeEntity {
			#region membri privati
			readonly List<Auxiliary> _auxiliaries = new List<Auxiliary>();
			#endregion

			#region membri pubblici
			internal String PortalEnablingMode = String.Empty;
			internal String Contract = String.Empty;
			internal String MHWEBAddress = String.Empty;
			internal String MHWEBEmail = String.Empty;
			internal String SMTPServerAddress = String.Empty;
			#endregion

			#region .ctors
			internal MyHomePortalNode(XmlNode node) {
				try {
					if (node == null) {
						PortalEnablingMode = "0";
					}
					else {
						PortalEnablingMode = "1";
						MHWEBAddress = node.SelectSingleNode("addr").InnerText;
						Contract = node.SelectSingleNode("id_code").InnerText;
						SMTPServerAddress = node.SelectSingleNode("email/smtp").InnerText;
						MHWEBEmail = node.SelectSingleNode("email/email_dest").InnerText;
						if (node.SelectSingleNode("ev_spont/aux").InnerText != String.Empty) {
							// ev_spont/aux is a comma-separated list of numbers; "3,1" creates
							// auxiliaries 3 and 1 in that order. An empty entry, as in "3,,1",
							// makes Int32.Parse throw, which becomes BTException internalError.
							String[] numbers = node.SelectSingleNode("ev_spont/aux").InnerText.Split(',');
							foreach (String num in numbers) {
								Auxiliary aux = new Auxiliary(Int32.Parse(num));
								_auxiliaries.Add(aux);
							}
						}
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi pubblici

			/// <summary>
			/// Live list that callers edit directly.
			/// </summary>
			public List<Auxiliary> Auxiliaries {
				get {
					return this._auxiliaries;
				}
			}

			#endregion

			#region metodi privati

			/// <summary>
			/// Appends the lowest unused number from 1 to 9, for example 3 when 1, 2 and 4 exist.
			/// With all nine taken, the new auxiliary gets -1.
			/// </summary>
			internal void AddAuxiliary() {
				_auxiliaries.Add(new Auxiliary(GetAuxiliaryFreeNumber()));
			}

			int GetAuxiliaryFreeNumber() {
				for (int i = 1; i <= 9; i++) {
					int iRef = i;
					if (_auxiliaries.Exists(delegate(Auxiliary ax) { return Int32.Parse(ax.Number) == iRef; }) == false) {
						return i;
					}
				}

				return -1;
			}

			/// <summary>
			/// Compares the Number strings. This matches numeric order for the single-digit numbers
			/// AddAuxiliary produces, but a value such as "10" read from the document sorts before
			/// "2".
			/// </summary>
			private static int CompareNum(Auxiliary x, Auxiliary y) {
				return x.Number.CompareTo(y.Number);
			}

			//nel parsing ordino le uscite come richiesto da WSM

			public String Parse() {
				// Mode "0" yields an empty string, which SetupNode skips, so no mhe element is
				// written. Otherwise type_ip_xdsl, tempoping and portaping are written as
				// constants whatever the document held, and the sender address is built from
				// Contract.
				StringBuilder sb = new StringBuilder();

				if (PortalEnablingMode == "0") {
					return sb.ToString();
				}

				sb.AppendLine("<mhe>");
				sb.AppendLine("<type_ip_xdsl>1</type_ip_xdsl>");
				sb.AppendLine("<addr>" + MHWEBAddress + "</addr>");
				sb.AppendLine("<tempoping>1200</tempoping>");
				sb.AppendLine("<portaping>25000</portaping>");
				sb.AppendLine("<id_code>" + Contract + "</id_code>");
				sb.AppendLine("<email>");
				sb.AppendLine("<smtp>" + SMTPServerAddress + "</smtp>");
				sb.AppendLine("<email_mitt>" + string.Format("BT_{0}@portal.example", Contract) + "</email_mitt>");
				sb.AppendLine("<email_dest>" + MHWEBEmail + "</email_dest>");
				sb.AppendLine("</email>");
				sb.AppendLine("<ev_spont>");

					List<Auxiliary> sortedAuxiliaries = new List<Auxiliary>();

					foreach (Auxiliary aux in _auxiliaries) {
						sortedAuxiliaries.Add(aux);
					}

					// Sorting a copy keeps the user's order in _auxiliaries while the output is
					// ordered by number.
					sortedAuxiliaries.Sort(CompareNum);

					String numbers = String.Empty;

					foreach (Auxiliary aux in sortedAuxiliaries) {
						numbers += "," + aux.Number;
					}

					// Every number was prefixed with a comma, so the first character is dropped: 1
					// and 3 give ",1,3" and then "1,3". With no auxiliaries the aux element is
					// empty.
					if (numbers != String.Empty)
						numbers = numbers.Substring(1);
					sb.AppendLine("<aux>" + numbers + "</aux>");

				sb.AppendLine("</ev_spont>");
				sb.Append("</mhe>");

				return sb.ToString();
			}
			#endregion

			/// <summary>
			/// Number is text, and the constructor always replaces the initial "1". The setter
			/// accepts any string, but GetAuxiliaryFreeNumber parses each Number as an integer.
			/// </summary>
			internal class Auxiliary {
				private String _number = "1";

				internal Auxiliary(int number) {
					_number = number.ToString();
				}

				public String Number {
					get { return _number; }
					set { _number = value; }
				}
			}
		}

		/// <summary>
		/// There is no try block here. A failure, such as a ko child without an id element,
		/// propagates to the SetupNode constructor and becomes BTException internalError. Only the
		/// sysaddress of the first ko child whose id is 150 is kept.
		/// </summary>
		internal class KeyObjectsNode : INodeEntity {
			#region membri pubblici
			internal String GatewayIdentifier;
			#endregion

			#region .ctors
			internal KeyObjectsNode(XmlNode node) {
				foreach (XmlNode child in node.ChildNodes) {
					if (child.Name.StartsWith("ko") && child.SelectSingleNode("id").InnerText == "150") {
						GatewayIdentifier = child.SelectSingleNode("sysaddress").InnerText;
						break;
					}
				}
			}
			#endregion

			#region metodi
			/// <summary>
			/// Always writes exactly two entries, ids 56 and 150, with the stored gateway
			/// identifier in the second; other key objects from the document are not written. If no
			/// matching entry was read, GatewayIdentifier is null and sysaddress comes out empty.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine("<keyobjects>");
				sb.AppendLine("<num>2</num>");
				sb.AppendLine("<ko1>");
				sb.AppendLine("<id>56</id>");
				sb.AppendLine("</ko1>");
				sb.AppendLine("<ko2>");
				sb.AppendLine("<id>150</id>");
				sb.AppendLine("<sysaddress>" + GatewayIdentifier + "</sysaddress>");
				sb.AppendLine("</ko2>");
				sb.Append("</keyobjects>");

				return sb.ToString();
			}
			#endregion

		}

		#region rete ip

		/// <summary>
		/// Each value is wrapped in an IPAddress whose flag is true only for the two DNS entries.
		/// Parse writes each one's GetFormattedValue instead of the original strings.
		/// </summary>
		internal class LanNode : INodeEntity {

			#region membri pubblici

			internal IPAddress IpAddress;
			internal IPAddress SubNetmask;
			internal IPAddress IpRouter;
			internal IPAddress PrimaryDNS;
			internal IPAddress SecondaryDNS;

			#endregion

			#region .ctors

			internal LanNode(XmlNode node) {
				try {

					IpAddress = new IPAddress(node.SelectSingleNode("addressip").InnerText, false);
					SubNetmask = new IPAddress(node.SelectSingleNode("netmask").InnerText, false);
					IpRouter = new IPAddress(node.SelectSingleNode("router").InnerText, false);
					PrimaryDNS = new IPAddress(node.SelectSingleNode("dnspri").InnerText, true);
					SecondaryDNS = new IPAddress(node.SelectSingleNode("dnssec").InnerText, true);

				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<lan>");
				sb.AppendLine(doubleSpace + "<addressip>" + IpAddress.GetFormattedValue() + "</addressip>");
				sb.AppendLine(doubleSpace + "<netmask>" + SubNetmask.GetFormattedValue() + "</netmask>");
				sb.AppendLine(doubleSpace + "<router>" + IpRouter.GetFormattedValue() + "</router>");
				sb.AppendLine(doubleSpace + "<dnspri>" + PrimaryDNS.GetFormattedValue() + "</dnspri>");
				sb.AppendLine(doubleSpace + "<dnssec>" + SecondaryDNS.GetFormattedValue() + "</dnssec>");
				sb.Append(space + "</lan>");

				return sb.ToString();
			}
			#endregion
		}

		#endregion

		#region email

		/// <summary>
		/// Construction has side effects. When abilitato is "1", it loads the notification entity
		/// from AppHelper.EmailManager and, if one exists, transfers its TLS trust file from the
		/// vault folder; otherwise TransferFileToVault is called with an empty string. Each Build
		/// repeats this. A missing abilitato throws into EthernetNode's catch.
		/// </summary>
		internal class EmailNode : INodeEntity {
			#region membri pubblici
			internal string Enabling;
			internal String AdressersEmail = String.Empty;
			internal EmailNotification Notification = new EmailNotification();
			#endregion

			#region .ctors
			internal EmailNode(XmlNode node) {

				Enabling = node.SelectSingleNode("abilitato").InnerText;

				if (Enabling == "1") {
					// email_dest is optional even when email is enabled; if it is absent,
					// AdressersEmail keeps its empty default.
					if (node.SelectSingleNode("email_dest") != null) {
						AdressersEmail = node.SelectSingleNode("email_dest").InnerText;
					}

					EmailNotification notification = AppHelper.EmailManager.GetEmailNotificationEntity();

					if (notification != null) {
						Notification = notification;

						AppHelper.EmailManager.TransferFileToVault(System.IO.Path.Combine(AppFolderManager.GetFolder(FolderTypes.Vault), Notification.TlsTrustFile));
					}
				}
				else {
					AppHelper.EmailManager.TransferFileToVault(String.Empty);
				}
			}
			#endregion

			#region metodi d'interfaccia con la griglia
			/// <summary>
			/// Maps the enum to its grid label. The label names run M1, 0, 1, 2, 3, while
			/// ToXmlAuthenticationType uses indices 0 to 4, so grid index n corresponds to label
			/// suffix n - 1.
			/// </summary>
			internal string FromXmlAuthenticationType() {
				switch (Notification.AuthenticationType) {
					case EmailNotification.AuthenticationTypes.NotDefined:
						return Lang.prpGrid_emailNotification_authenticationType_list_indexM1;
					case EmailNotification.AuthenticationTypes.PlainOrCramMd5:
						return Lang.prpGrid_emailNotification_authenticationType_list_index0;
					case EmailNotification.AuthenticationTypes.PopBeforeSmtp:
						return Lang.prpGrid_emailNotification_authenticationType_list_index1;
					case EmailNotification.AuthenticationTypes.PopAfterSmtp:
						return Lang.prpGrid_emailNotification_authenticationType_list_index2;
					case EmailNotification.AuthenticationTypes.OAuth2:
						return Lang.prpGrid_emailNotification_authenticationType_list_index3;
					default:
						return String.Empty;
				}
			}

			/// <summary>
			/// Grid index 0 is NotDefined, 1 is PlainOrCramMd5, and so on up to 4 for OAuth2. Other
			/// indices leave the type unchanged.
			/// </summary>
			internal void ToXmlAuthenticationType(int index) {
				switch (index) {
					case 0:
						Notification.AuthenticationType = EmailNotification.AuthenticationTypes.NotDefined;
						break;
					case 1:
						Notification.AuthenticationType = EmailNotification.AuthenticationTypes.PlainOrCramMd5;
						break;
					case 2:
						Notification.AuthenticationType = EmailNotification.AuthenticationTypes.PopBeforeSmtp;
						break;
					case 3:
						Notification.AuthenticationType = EmailNotification.AuthenticationTypes.PopAfterSmtp;
						break;
					case 4:
						Notification.AuthenticationType = EmailNotification.AuthenticationTypes.OAuth2;
						break;
				}
			}
			#endregion

			#region metodi
			/// <summary>
			/// The destination and the sender from Notification.SendersEmail are written only when
			/// email is enabled; a disabled node writes abilitato alone.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<email>");
				sb.AppendLine(doubleSpace + "<abilitato>" + Enabling + "</abilitato>");

				if (Enabling == "1") {
					sb.AppendLine(doubleSpace + "<email_dest>" + AdressersEmail + "</email_dest>");
					sb.AppendLine(doubleSpace + "<email_mitt>" + Notification.SendersEmail + "</email_mitt>");
				}

				sb.Append(space + "</email>");

				return sb.ToString();
			}
			#endregion
		}

		#endregion

		#region sicurezza telecamere

		/// <summary>
		/// The password is read only when enabled is "1", so a disabled node may lack the password
		/// element in the document.
		/// </summary>
		internal class SafeCamerasNode : INodeEntity {
			#region membri pubblici
			internal String Enabling;
			internal String Password = String.Empty;
			#endregion

			#region .ctors
			internal SafeCamerasNode(XmlNode node) {
				Enabling = node.SelectSingleNode("enabled").InnerText;
				if (Enabling == "1") {
					Password = node.SelectSingleNode("password").InnerText;
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<secure_cam>");
				sb.AppendLine(doubleSpace + "<enabled>" + Enabling + "</enabled>");
				// A disabled node always writes an empty password element, whatever Password
				// holds.
				if (Enabling == "1") {
					sb.AppendLine(doubleSpace + "<password>" + Password + "</password>");
				}
				else {
					sb.AppendLine(doubleSpace + "<password></password>");
				}
				sb.Append(space + "</secure_cam>");

				return sb.ToString();
			}
			#endregion
		}

		#endregion

		#region language

		/// <summary>
		/// Keeps the time zone and master values as strings; the methods below turn them into grid
		/// labels and back.
		/// </summary>
		internal class ClockNode : INodeEntity {

			#region membri pubblici

			internal String TimeZone;
			internal String Master;

			#endregion

			#region .ctors

			internal ClockNode(XmlNode node) {
				try {
					// The // prefix makes both XPath queries absolute from the document root, so
					// they return the first fuso and master elements anywhere in the owner
					// document, not only those under node.
					TimeZone = node.SelectSingleNode("//fuso").InnerText;
					Master = node.SelectSingleNode("//master").InnerText;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			#endregion

			#region metodi

			#region metodi d'interfaccia con la griglia

			/// <summary>
			/// fuso holds a sign digit followed by a two-digit magnitude. "105" gives sign 1 and
			/// magnitude 5, negated to "-5"; "003" gives "+3". modulus -= 2 * modulus negates the
			/// value. A value shorter than three characters, or non-numeric, makes the parse throw
			/// and returns an empty string.
			/// </summary>
			internal String FromXmlTimeZone() {
				try {
					int sign = Int32.Parse(TimeZone.Substring(0, 1));
					int modulus = Int32.Parse(TimeZone.Substring(1, 2));
					String timeZone;

					if (sign == 1) {
						modulus -= (2 * modulus);
						timeZone = modulus.ToString();
					}
					else {
						timeZone = String.Format("+{0}", modulus);
					}

					return Lang.prpGrid_clock_timeZone_listFormat(timeZone);

				}
				catch {
					return String.Empty;
				}
			}

			/// <summary>
			/// Grid index 0 to 24 maps to offsets -12 to +12 by subtracting 12, then encodes the
			/// sign and two digits. Index 7 gives -5 and "105", index 15 gives 3 and "003", and
			/// index 12 gives "000". This is the reverse of FromXmlTimeZone.
			/// </summary>
			internal void ToXmlTimeZone(int index) {
				int current = index - 12;
				if (current < 0) {
					TimeZone = "1" + ((-current < 10) ? "0" + (-current) : (-current).ToString());
				}
				else {
					TimeZone = "0" + ((current < 10) ? "0" + current : current.ToString());
				}
			}

			/// <summary>
			/// Master "0" selects the second mode label and any other value selects the first, so
			/// master serves as both mode and frequency.
			/// </summary>
			internal String FromXmlClockMode() {
				return (Master == "0") ? Lang.prpGrid_clock_mode_list_index1 : Lang.prpGrid_clock_mode_list_index0;
			}

			/// <summary>
			/// Grid index 0 stores "600", the first frequency entry, so switching to that mode also
			/// picks a frequency. Any other index stores "0".
			/// </summary>
			internal void ToXmlClockMode(int index) {
				Master = (index == 0) ? "600" : "0";
			}

			/// <summary>
			/// Known non-zero values map to frequency labels 0 to 4. "0" and unknown values give an
			/// empty label.
			/// </summary>
			internal String FromXmlFrequence() {
				switch (Master) {
					case "0":
						return String.Empty;
					case "600":
						return Lang.prpGrid_clock_frequence_list_index0;
					case "1800":
						return Lang.prpGrid_clock_frequence_list_index1;
					case "3600":
						return Lang.prpGrid_clock_frequence_list_index2;
					case "21600":
						return Lang.prpGrid_clock_frequence_list_index3;
					case "86400":
						return Lang.prpGrid_clock_frequence_list_index4;
					default:
						return String.Empty;
				}
			}

			/// <summary>
			/// Index 0 to 4 gives "600", "1800", "3600", "21600" and "86400"; other indices leave
			/// Master unchanged.
			/// </summary>
			internal void ToXmlFrequence(int index) {
				switch (index) {
					case 0:
						Master = "600";
						break;
					case 1:
						Master = "1800";
						break;
					case 2:
						Master = "3600";
						break;
					case 3:
						Master = "21600";
						break;
					case 4:
						Master = "86400";
						break;
				}
			}

			#endregion

			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<clock>");
				sb.AppendLine(doubleSpace + "<fuso>" + TimeZone + "</fuso>");
				sb.AppendLine(doubleSpace + "<master>" + Master + "</master>");
				sb.Append(space + "</clock>");

				return sb.ToString();
			}

			#endregion
		}

		/// <summary>
		/// Keeps the language code as text, with an underscore before the region, as in "zh_TW".
		/// </summary>
		internal class LanguageNode : INodeEntity {

			#region membri pubblici

			internal String LangCode;

			#endregion

			#region .ctors

			internal LanguageNode(XmlNode node) {
				try {
					LangCode = node.InnerText;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			#endregion

			#region metodi d'interfaccia con la griglia

			/// <summary>
			/// Unrecognised codes, including ones with an unlisted region such as "en_US", give an
			/// empty label.
			/// </summary>
			internal String FromXmlLanguage() {
				switch (LangCode) {
					case "it" :
						return Lang.prpGrid_language_list_italian;
					case "fr" :
						return Lang.prpGrid_language_list_french;
					case "en" :
						return Lang.prpGrid_language_list_english;
					case "de" :
						return Lang.prpGrid_language_list_german;
					case "es" :
						return Lang.prpGrid_language_list_spanish;
					case "nl" :
						return Lang.prpGrid_language_list_flemish;
					case "pt" :
						return Lang.prpGrid_language_list_portuguese;
					case "ar" :
						return Lang.prpGrid_language_list_arabic;
					case "zh_TW" :
						return Lang.prpGrid_language_list_traditionalChinese;
					case "zh_CN" :
						return Lang.prpGrid_language_list_simplifiedChinese;
					case "sl" :
						return Lang.prpGrid_language_list_slovenian;
					case "hu" :
						return Lang.prpGrid_language_list_hungarian;
					case "hr" :
						return Lang.prpGrid_language_list_croatian;
					case "ru" :
						return Lang.prpGrid_language_list_russian;
					case "tr" :
						return Lang.prpGrid_language_list_turkish;
					case "el" :
						return Lang.prpGrid_language_list_greek;
					case "pl" :
						return Lang.prpGrid_language_list_polish;
					default :
						return String.Empty;
				}
			}

			/// <summary>
			/// The index order matches the case order of FromXmlLanguage, from 0 for "it" to 16 for
			/// "pl". Indices outside that range leave LangCode unchanged.
			/// </summary>
			internal void ToXmlLanguage(int index) {
				switch (index) {
					case 0 :
						LangCode = "it";
						break;
					case 1 :
						LangCode = "fr";
						break;
					case 2 :
						LangCode = "en";
						break;
					case 3 :
						LangCode = "de";
						break;
					case 4 :
						LangCode = "es";
						break;
					case 5 :
						LangCode = "nl";
						break;
					case 6 :
						LangCode = "pt";
						break;
					case 7 :
						LangCode = "ar";
						break;
					case 8 :
						LangCode = "zh_TW";
						break;
					case 9 :
						LangCode = "zh_CN";
						break;
					case 10 :
						LangCode = "sl";
						break;
					case 11 :
						LangCode = "hu";
						break;
					case 12 :
						LangCode = "hr";
						break;
					case 13 :
						LangCode = "ru";
						break;
					case 14 :
						LangCode = "tr";
						break;
					case 15 :
						LangCode = "el";
						break;
					case 16 :
						LangCode = "pl";
						break;
				}
			}
			#endregion

			#region metodi

			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.Append(space + "<language>" + LangCode + "</language>");

				return sb.ToString();
			}

			#endregion
		}
		#endregion

		#region password open
		/// <summary>
		/// Stores the whole text of pwd_open and writes it back unchanged.
		/// </summary>
		internal class PasswordOpenNode : INodeEntity {
			#region membri pubblici
			internal String Open;
			#endregion

			#region .ctors
			internal PasswordOpenNode(XmlNode node) {
				try {
					Open = node.InnerText;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.Append(space + "<pwd_open>" + Open + "</pwd_open>");

				return sb.ToString();
			}
			#endregion
		}

		#endregion

		#region indirizzo pi

		/// <summary>
		/// Parse indents at the third level because SCSNode writes this element inside
		/// coordinate_scs.
		/// </summary>
		internal class PiAddressNode : INodeEntity {
			#region membri pubblici
			internal String Address;
			#endregion

			#region .ctors
			internal PiAddressNode(XmlNode node) {
				try {
					Address = node.InnerText;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.Append(tripleSpace + "<indirizzo_pi>" + Address + "</indirizzo_pi>");

				return sb.ToString();
			}
			#endregion
		}
		#endregion

		#region abilitazione ip

		/// <summary>
		/// Collects the text of every non-empty child, so empty range slots in the document are not
		/// kept and the remaining ranges close up.
		/// </summary>
		internal class IpEnablingNode : INodeEntity {
			#region membri pubblici
			internal List<String> IPList { get; private set; }
			#endregion

			#region .ctors
			internal IpEnablingNode(XmlNode node) {
				try {
					IPList = new List<string>();

					foreach (XmlNode child in node.ChildNodes) {
						if (!String.IsNullOrEmpty(child.InnerText)) {
							IPList.Add(child.InnerText);
						}
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region property
			/// <summary>
			/// Count and the indexer expose IPList by position for the grid.
			/// </summary>
			internal int Count { get { return IPList.Count; } }
			#endregion

			#region indexer
			internal String this[int index] {
				get { return IPList[index]; }
				set { IPList[index] = value; }
			}
			#endregion

			#region costanti

			/// <summary>
			/// Range pattern that Add appends for a new entry.
			/// </summary>
			const String _defaultIPRange = "1-255.0-255.0-255.1-254";

			#endregion

			#region metodi
			internal void Add() {
				IPList.Add(_defaultIPRange);
			}

			internal void RemoveAt(int index) {
				IPList.RemoveAt(index);
			}

			internal void Clear() {
				IPList.Clear();
			}

			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<abilita_ip>");

				int i = 1;
				foreach (String range in IPList) {
					// String.Format arguments are evaluated left to right, so both tags use the
					// current i and the post-increment takes effect only for the next range;
					// range_1 opens and closes range_1.
					sb.AppendLine(doubleSpace + String.Format("<range_{0}>", i) + range + String.Format("</range_{0}>", i++));
				}
				// Pads the list with empty range elements up to range_10. Three ranges fill
				// range_1 to range_3 and are followed by seven empty elements. With more than ten
				// ranges, all are written and no padding is added.
				for (int j = i; j <= 10; j++) {
					sb.AppendLine((doubleSpace) + String.Format("<range_{0}></range_{0}>", j));
				}

				sb.Append(space + "</abilita_ip>");

				return sb.ToString();
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// Reads the aux and addr_spia elements of remoteaccess and writes them back unchanged.
		/// </summary>
		internal class RemoteAccessNode : INodeEntity {

			#region membri pubblici

			internal String RemoteAccessChannel;
			internal String RemoteAccessActuator;

			#endregion

			#region .ctors

			internal RemoteAccessNode(XmlNode node) {
				try {
					RemoteAccessChannel = node.SelectSingleNode("aux").InnerText;
					RemoteAccessActuator = node.SelectSingleNode("addr_spia").InnerText;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			#endregion

			#region metodi

			#region metodi d'interfaccia con la griglia

			/// <summary>
			/// An empty channel gives an empty label; otherwise the channel text is placed into the
			/// localised format.
			/// </summary>
			internal string FromXmlAccessChannel() {
				if (string.IsNullOrEmpty(RemoteAccessChannel)) {
					return String.Empty;
				}

				return Lang.prpGrid_remoteAccess_act_value_listFormat(RemoteAccessChannel);
			}

			/// <summary>
			/// Builds the same point-to-point description as AnswerServiceNode.FromXmlAddress, from
			/// the actuator address.
			/// </summary>
			internal string FromXmlAccessActuator() {
				if (String.IsNullOrEmpty(RemoteAccessActuator) == false) {
					AutomationAddressUtility plugin = new AutomationAddressUtility(GenericUtilities.AppLanguage, ((BTResourceManager)Lang.ResXResourceManager).TextID, LogManager.GetLogLevel(), AddressType.PointToPoint, true, false, true);
					ArrayList values = new ArrayList();
					values.Add(RemoteAccessActuator);
					plugin.SetValues(values);
					return plugin.GetDescription();
				}
				return String.Empty;
			}

			#endregion

			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<remoteaccess>");
				sb.AppendLine(doubleSpace + "<aux>" + RemoteAccessChannel + "</aux>");
				sb.AppendLine(doubleSpace + "<addr_spia>" + RemoteAccessActuator + "</addr_spia>");
				sb.Append(space + "</remoteaccess>");

				return sb.ToString();
			}

			#endregion
		}

		internal class OpenBlockNode : INodeEntity {

			/// <summary>
			/// Unlike IpEnablingNode, this keeps every child, including empty ones.
			/// </summary>
			internal List<String> BlockedOpenList;

			internal OpenBlockNode(XmlNode node) {
				try {

					BlockedOpenList = new List<string>();

					foreach (XmlNode child in node.ChildNodes) {
						BlockedOpenList.Add(child.InnerText);
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			#region metodi d'interfaccia con la griglia

			/// <summary>
			/// Shows the number of configured entries, or the no-commands text for a null or empty
			/// list.
			/// </summary>
			internal string FromXmlOpenBlock() {
				if ((BlockedOpenList != null) && (BlockedOpenList.Count > 0)) {
					return Lang.genericText_configuredCommandsFormat(BlockedOpenList.Count);
				}

				return Lang.genericText_noCommands;
			}

			#endregion

			#region metodi

			internal void Add(String open) {
				BlockedOpenList.Add(open);
			}

			internal void Clear() {
				BlockedOpenList.Clear();
			}

			/// <summary>
			/// Entries are renumbered from 1 with at least two digits: the first gives open01, the
			/// tenth open10 and the hundredth open100.
			/// </summary>
			public String Parse() {

				StringBuilder sb = new StringBuilder();

				int i = 1;

				sb.AppendLine(space + "<bloccoopen>");
				foreach(String open in BlockedOpenList) {
					sb.AppendLine(doubleSpace + String.Format("<open{0}>", i.ToString().PadLeft(2, '0')) + open + String.Format("</open{0}>", i.ToString().PadLeft(2, '0')));
					i++;
				}
				sb.Append(space + "</bloccoopen>");

				return sb.ToString();
			}

			#endregion
		}

		/// <summary>
		/// Reads and writes exactly like OpenBlockNode; the separate type records which entity
		/// created it, and the OpenBlock property accepts either.
		/// </summary>
		internal class OpenBlockOmzNode : OpenBlockNode {

			internal OpenBlockOmzNode(XmlNode node) : base(node) {

			}
		}
		#endregion

		#region web pages

		/// <summary>
		/// Creates one node per enabled page entity, choosing the standard variant before the Omz
		/// one. The private fields keep direct references to the home page and the Omz variants for
		/// the address checks below; they stay null when those nodes are not built.
		/// </summary>
		internal class WebPagesNode : INodeEntity {

			private HomePageNode homePageNode = null;
			private ScenariosOmzNode scenarioNode = null;
			private LightsOmzNode lightsNode = null;
			private AutomationOmzNode automationNode = null;
			private TempControlOmzNode tempControl = null;

			#region membri pubblici
			internal List<INodeEntity> NodeList = new List<INodeEntity>();
			#endregion

			#region .ctors
			internal WebPagesNode(XmlNode node) {
				try {
					if (GenericUtilities.CheckIfEntityEnabled("toSession")) {
						NodeList.Add(new ToSessionNode(node.SelectSingleNode("to_sessione")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("users") ||
						GenericUtilities.CheckIfEntityEnabled("usersF453")) {
						NodeList.Add(new UsersNode(node.SelectSingleNode("utenti")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("homePage")) {
						NodeList.Add(homePageNode = new HomePageNode(node.SelectSingleNode("home")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("scenarios")) {
						NodeList.Add(new ScenariosNode(node.SelectSingleNode("scenari")));
					}
					else if (GenericUtilities.CheckIfEntityEnabled("scenariosOmz")) {
						NodeList.Add(scenarioNode = new ScenariosOmzNode(node.SelectSingleNode("scenari")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("lights")) {
						NodeList.Add(new LightsNode(node.SelectSingleNode("illuminazione")));
					}
					else if (GenericUtilities.CheckIfEntityEnabled("lightsOmz")) {
						NodeList.Add(lightsNode = new LightsOmzNode(node.SelectSingleNode("illuminazione")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("automation")) {
						NodeList.Add(new AutomationNode(node.SelectSingleNode("automatismi")));
					}
					else if (GenericUtilities.CheckIfEntityEnabled("automationOmz")) {
						NodeList.Add(automationNode = new AutomationOmzNode(node.SelectSingleNode("automatismi")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("tempControl")) {
						// Unlike the other children, TempControlNode receives the whole pagine_web
						// element, because it scans sibling sections such as termo, termo_CU4Z,
						// termo_uncontrolled_zone and termo_external_probes. The Omz variant gets
						// only termo.
						NodeList.Add(new TempControlNode(node));
					}
					else if (GenericUtilities.CheckIfEntityEnabled("tempControlOmz")) {
						NodeList.Add(tempControl = new TempControlOmzNode(node.SelectSingleNode("termo")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("alarms") ||
						GenericUtilities.CheckIfEntityEnabled("alarmsF453")) {
						NodeList.Add(new AlarmsNode(node.SelectSingleNode("allarmi")));
					}
					else if (GenericUtilities.CheckIfEntityEnabled("alarmsOmz")) {
						NodeList.Add(new AlarmsOmzNode(node.SelectSingleNode("allarmi")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("cameras")) {
						NodeList.Add(new CamerasNode(node.SelectSingleNode("videocontrollo")));
					}
					else if (GenericUtilities.CheckIfEntityEnabled("camerasOmz")) {
						NodeList.Add(new CamerasOmzNode(node.SelectSingleNode("videocontrollo")));
					}
					if (GenericUtilities.CheckIfEntityEnabled("appliances")) {
						NodeList.Add(new AppliancesNode(node.SelectSingleNode("elettrodomestici")));
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi interni
			/// <summary>
			/// Walks the values of OmzAddressTypes in Enum.GetValues order. For each flag contained
			/// in forcedType, it returns the first number from 0 up to
			/// NumericTextBox.UpperLimit3ByteUnsigned that no node uses for that type; for example,
			/// forcedType Point with 0 and 1 taken returns "2". It throws noMoreFreeAddress when
			/// every candidate is used.
			/// </summary>
			internal String GetFirstFreeAddress(OmzAddressTypes forcedType) {
				foreach (OmzAddressTypes currentType in Enum.GetValues(typeof(OmzAddressTypes))) {
					if ((forcedType & currentType) == currentType) {
						for (int i = 0; i <= NumericTextBox.UpperLimit3ByteUnsigned; i++) {
							if (CheckIfOmzAddressUsed(i.ToString(), currentType) == false) {
								return i.ToString();
							}
						}
					}
				}

				throw new BTException((int)ErrorCodes.noMoreFreeAddress);
			}

			/// <summary>
			/// Home page detectors are checked only for Point addresses, and Omz scenarios only for
			/// Scenario. Lights, automation and temperature control are always checked with the
			/// type. All of these are reached through the private fields, so the check relies on
			/// homePage and the matching Omz entities having been built. An address counts as used
			/// when any check matches.
			/// </summary>
			internal bool CheckIfOmzAddressUsed(String address, OmzAddressTypes type) {
				bool retValue = false, retValue2 = false;
				if (type == OmzAddressTypes.Point) {
					retValue = homePageNode.CheckIfOmzAddressUsed(address);
				}
				if (type == OmzAddressTypes.Scenario) {
					retValue2 = scenarioNode.CheckIfOmzAddressUsed(address);
				}
				bool retValue3 = lightsNode.CheckIfOmzAddressUsed(address, type);
				bool retValue4 = automationNode.CheckIfOmzAddressUsed(address, type);
				bool retValue5 = tempControl.CheckIfOmzAddressUsed(address, type);

				if (retValue == false &&
					retValue2 == false &&
					retValue3 == false &&
					retValue4 == false &&
					retValue5 == false) {
					return false;
				}

				return true;
			}
			#endregion

			#region metodi
			/// <summary>
			/// Children are called through INodeEntity, so the Omz classes that list the interface
			/// again reach their own new Parse, while AutomationOmzNode, AlarmsOmzNode and the base
			/// classes use the inherited one. Children whose text is empty are left out.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine("<pagine_web>");
				foreach (INodeEntity node in NodeList) {
					String temp = node.Parse();

					//per poter gestire i nodi vuoti
					if (temp.Length != 0) {
						sb.AppendLine(node.Parse());
					}
				}
				sb.Append("</pagine_web>");
				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// Keeps to_sessione as text.
		/// </summary>
		internal class ToSessionNode : INodeEntity {
			#region membri pubblici
			internal String SessionTimeout;
			#endregion

			#region .ctors
			internal ToSessionNode(XmlNode node) {
				try {
					SessionTimeout = node.InnerText;
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi d'interfaccia con la griglia

			/// <summary>
			/// Known values map to minute labels: "60" to 1, "120" to 2, "300" to 5 and "900" to
			/// 15. Any other value gives an empty label.
			/// </summary>
			internal String FromXmlSessionTimeout() {
				switch (SessionTimeout) {
					case "60":
						return Lang.genericText_minFormat(1);
					case "120":
						return Lang.genericText_minFormat(2);
					case "300":
						return Lang.genericText_minFormat(5);
					case "900":
						return Lang.genericText_minFormat(15);
					default:
						return String.Empty;
				}
			}

			/// <summary>
			/// Index 0 to 3 selects "60", "120", "300" or "900"; other indices leave the timeout
			/// unchanged.
			/// </summary>
			internal void ToXmlSessionTimeout(int index) {
				switch (index) {
					case 0:
						SessionTimeout = "60";
						break;
					case 1:
						SessionTimeout = "120";
						break;
					case 2:
						SessionTimeout = "300";
						break;
					case 3:
						SessionTimeout = "900";
						break;
				}
			}

			#endregion

			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.Append(space + "<to_sessione>" + SessionTimeout + "</to_sessione>");

				return sb.ToString();
			}
		}

		/// <summary>
		/// Built when either users or usersF453 is enabled. With usersF453, the admin credentials
		/// are neither read nor written, so only the user block is saved.
		/// </summary>
		internal class UsersNode : INodeEntity {
			#region membri pubblici
			internal String UserLogin;
			internal String UserPassword;
			internal String AdministratorLogin;
			internal String AdministratorPassword;
			#endregion

			#region .ctors
			internal UsersNode(XmlNode nodeUsers) {
				try {
					UserLogin = nodeUsers.SelectSingleNode("user/login").InnerText;
					UserPassword = nodeUsers.SelectSingleNode("user/password").InnerText;

					if (GenericUtilities.CheckIfEntityEnabled("usersF453") == false) {
						AdministratorLogin = nodeUsers.SelectSingleNode("admin/login").InnerText;
						AdministratorPassword = nodeUsers.SelectSingleNode("admin/password").InnerText;
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<utenti>");
				sb.AppendLine(doubleSpace + "<user>");
				sb.AppendLine(tripleSpace + "<login>" + UserLogin + "</login>");
				sb.AppendLine(tripleSpace + "<password>" + UserPassword + "</password>");
				sb.AppendLine(doubleSpace + "</user>");

				if (GenericUtilities.CheckIfEntityEnabled("usersF453") == false) {
					sb.AppendLine(doubleSpace + "<admin>");
					sb.AppendLine(tripleSpace + "<login>" + AdministratorLogin + "</login>");
					sb.AppendLine(tripleSpace + "<password>" + AdministratorPassword + "</password>");
					sb.AppendLine(doubleSpace + "</admin>");
				}

				sb.Append(space + "</utenti>");

				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// Loads a wind or lux level detector from each child whose name contains wind or
		/// lux_level, then sorts them with CompareDetector so all wind detectors come first.
		/// </summary>
		internal class HomePageNode : INodeEntity {

			private readonly List<Detector> _detectors = new List<Detector>();

			#region metodi pubblici
			internal HomePageNode(XmlNode node) {
				try {
					foreach (XmlNode child in node.ChildNodes) {
						if (child.Name.Contains("wind")) {
							Detector d = new WindDetector(child.SelectSingleNode("desc").InnerText, child.SelectSingleNode("address").InnerText);
							d.Id = child.SelectSingleNode("id").InnerText;
							_detectors.Add(d);
						}
						if (child.Name.Contains("lux_level")) {
							Detector d = new LuxLevelDetector(child.SelectSingleNode("desc").InnerText, child.SelectSingleNode("address").InnerText);
							d.Id = child.SelectSingleNode("id").InnerText;
							_detectors.Add(d);
						}
					}
					//ordino per aiutare il parser dell'xml
					_detectors.Sort(WSConfigProject.CompareDetector);
				}
				catch (Exception) {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			internal List<Detector> Detectors {
				get {
					return _detectors;
				}
			}
			#endregion

			#region metodi interni
			/// <summary>
			/// The description is numbered one past the existing wind detectors. The address comes
			/// from the singleton project's WebPages.GetFirstFreeAddress for Point, so it avoids
			/// Point addresses already used by the home page and the Omz nodes, and the project
			/// must be built.
			/// </summary>
			internal void AddWindDetector() {
				_detectors.Add(new WindDetector(Lang.description_detectorFormat
					(_detectors.FindAll
					(delegate(Detector al) {
						return al is WindDetector;
					}).Count + 1), AppHelper.GetProject().WebPages.GetFirstFreeAddress(OmzAddressTypes.Point)));
			}

			/// <summary>
			/// Works like AddWindDetector, numbered among the lux level detectors.
			/// </summary>
			internal void AddLuxLevelDetector() {
				_detectors.Add(new LuxLevelDetector(Lang.description_detectorFormat
					(_detectors.FindAll
					(delegate(Detector al) {
						return al is LuxLevelDetector;
					}).Count + 1), AppHelper.GetProject().WebPages.GetFirstFreeAddress(OmzAddressTypes.Point)));
			}

			/// <summary>
			/// Compares trimmed address strings, so " 12" and "12" match but "012" and "12" do not.
			/// </summary>
			internal bool CheckIfOmzAddressUsed(String address) {
				return _detectors.Exists(delegate(Detector d) { return d.Address.Trim() == address.Trim(); });
			}
			#endregion

			#region metodi
			/// <summary>
			/// The stored Id is not written; ids are renumbered per kind in list order. Wind, wind,
			/// lux level yields wind ids 1 and 2 and lux level id 1.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<home>");
				int windDetectorCount = 0;
				int luxLevelDetectorCount = 0;
				foreach (Detector detector in this.Detectors) {
					if (detector is WindDetector) {
						sb.AppendLine(doubleSpace + "<wind>");
						sb.AppendLine(tripleSpace + "<desc>" + ((WindDetector)detector).Description + "</desc>");
						sb.AppendLine(tripleSpace + "<id>" + ++windDetectorCount + "</id>");
						sb.AppendLine(tripleSpace + "<address>" + detector.Address + "</address>");
						sb.AppendLine(doubleSpace + "</wind>");
					}
					if (detector is LuxLevelDetector) {
						sb.AppendLine(doubleSpace + "<lux_level>");
						sb.AppendLine(tripleSpace + "<desc>" + ((LuxLevelDetector)detector).Description + "</desc>");
						sb.AppendLine(tripleSpace + "<id>" + ++luxLevelDetectorCount + "</id>");
						sb.AppendLine(tripleSpace + "<address>" + detector.Address + "</address>");
						sb.AppendLine(doubleSpace + "</lux_level>");
					}
				}
				sb.Append(space + "</home>");
				return sb.ToString();
			}
			#endregion
		}

		#region scenari
		/// <summary>
		/// Each child of scenari is a page whose desc element is required. Within a page, every
		/// child whose name contains tasto becomes a StandardScenario when it has an open element,
		/// and a PPTScenario read from where otherwise.
		/// </summary>
		internal class ScenariosNode : INodeEntity {
			#region membri pubblici

			internal List<ScenariosInnerWebPage> Pages = new List<ScenariosInnerWebPage>();

			#endregion

			#region .ctors
			/// <summary>
			/// Lets ScenariosOmzNode fill Pages with its own reading logic.
			/// </summary>
			protected ScenariosNode() {
			}

			internal ScenariosNode(XmlNode node) {
				try {
					foreach (XmlNode webPage in node.ChildNodes) {
						ScenariosInnerWebPage currentWebPage = new ScenariosInnerWebPage(webPage.SelectSingleNode("desc").InnerText ?? String.Empty);
						Pages.Add(currentWebPage);
						foreach (XmlNode key in webPage.ChildNodes) {
							if (key.Name.Contains("tasto")) {
								if (key.SelectSingleNode("open") != null) {
									StandardScenario currentScenario = new StandardScenario(key.SelectSingleNode("descrizione").InnerText);
									currentScenario.UnitAddress = key.SelectSingleNode("open").InnerText;
									currentWebPage.AddScenario(currentScenario);
								}
								else {
									PPTScenario currentScenario = new PPTScenario(key.SelectSingleNode("descrizione").InnerText);
									currentScenario.Number = key.SelectSingleNode("where").InnerText;
									currentWebPage.AddScenario(currentScenario);
								}
							}
						}
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi d'interfaccia con la griglia

			/// <summary>
			/// Standard scenarios are described by OpenFrameUtility using the scenario description
			/// template. Any other scenario is treated as a PPTScenario and shown by its number
			/// padded to two digits, so "7" becomes "07".
			/// </summary>
			internal string GetDescriptionFormAddress(Scenario scenario) {
				if (scenario is StandardScenario) {
					OpenFrameUtility openFramePlugin = new OpenFrameUtility(GenericUtilities.AppLanguage, false, 0, false, true, true);
					openFramePlugin.SetValues(new ArrayList() { ((StandardScenario)scenario).UnitAddress });
					openFramePlugin.SetDescriptionTemplate(Lang.genericText_openFrameScenarioDesc);
					return openFramePlugin.GetDescription();
				}

				return Lang.genericText_numberWithFormat(((PPTScenario)scenario).Number.PadLeft(2, '0')); ;
			}
			#endregion

			#region metodi interni
			internal void AddPage(String description) {
				this.Pages.Add(new ScenariosInnerWebPage(description));
			}

			internal void RemovePage(Int32 index) {
				this.Pages.RemoveAt(index);
			}

			/// <summary>
			/// Writes a null placeholder at oldIndex so indices stay valid while inserting, then
			/// removes the first null. With [A,B,C,D], moving 0 to 2 gives [null,B,C,D], inserting
			/// at 3 gives [null,B,C,A,D], and the removal gives [B,C,A,D]. Moving 3 to 1 inserts D
			/// at 1 and leaves [A,D,B,C].
			/// </summary>
			internal void MovePage(int newIndex, int oldIndex) {
				ScenariosInnerWebPage page = this.Pages[oldIndex];
				this.Pages[oldIndex] = null;

				if (oldIndex < newIndex) {
					this.Pages.Insert(newIndex + 1, page);
				}
				else if (oldIndex > newIndex) {
					this.Pages.Insert(newIndex, page);
				}

				this.Pages.Remove(null);
			}
			#endregion

			#region metodi
			/// <summary>
			/// Pages and keys are renumbered from their positions. A standard scenario writes open
			/// and a PPT scenario writes where, which is how the constructor tells them apart on
			/// the next load.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<scenari>");
				foreach (ScenariosInnerWebPage innerWebPage in Pages) {
					sb.AppendLine(doubleSpace + String.Format("<pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
					if (innerWebPage.Description != String.Empty) {
						sb.AppendLine(tripleSpace + "<desc>" + innerWebPage.Description + "</desc>");
					}
					foreach (Scenario scenario in innerWebPage.Items) {
						sb.AppendLine(tripleSpace + String.Format("<tasto{0}>", innerWebPage.Items.IndexOf(scenario) + 1));
						sb.AppendLine(tripleSpace + tripleSpace + "<descrizione>" + scenario.Description + "</descrizione>");
						if (scenario is StandardScenario) {
							sb.AppendLine(tripleSpace + tripleSpace + "<open>" + ((StandardScenario)scenario).UnitAddress + "</open>");
						}
						else {
							sb.AppendLine(tripleSpace + tripleSpace + "<where>" + ((PPTScenario)scenario).Number + "</where>");
						}
						sb.AppendLine(tripleSpace + String.Format("</tasto{0}>", innerWebPage.Items.IndexOf(scenario) + 1));
					}
					sb.AppendLine(doubleSpace + String.Format("</pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
				}
				sb.Append(space + "</scenari>");

				return sb.ToString();
			}
			#endregion
		}
		#endregion

		#region scenari omz
		/// <summary>
		/// Uses the empty protected base constructor and reads every tasto entry as a PPTScenario.
		/// Because it lists INodeEntity again, interface calls reach its own Parse.
		/// </summary>
		internal class ScenariosOmzNode : ScenariosNode, INodeEntity {
			#region .ctors
			internal ScenariosOmzNode(XmlNode node) {
				try {
					foreach (XmlNode webPage in node.ChildNodes) {
						ScenariosInnerWebPage currentWebPage = new ScenariosInnerWebPage(webPage.SelectSingleNode("desc").InnerText ?? String.Empty);
						Pages.Add(currentWebPage);
						foreach (XmlNode key in webPage.ChildNodes) {
							if (key.Name.Contains("tasto")) {
								PPTScenario currentScenario = new PPTScenario(key.SelectSingleNode("descrizione").InnerText);
								// Keeps the part after the first '#', so "0#12" gives "12". A
								// where value without '#' makes the index fail, and the
								// constructor throws BTException internalError.
								currentScenario.Number = key.SelectSingleNode("where").InnerText.Split('#')[1];
								currentWebPage.AddScenario(currentScenario);
							}
						}
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi interni
			/// <summary>
			/// Casts every scenario to PPTScenario, matching what the constructor creates, and
			/// compares trimmed numbers.
			/// </summary>
			internal bool CheckIfOmzAddressUsed(String address) {
				return Pages.Exists
				(
					delegate(ScenariosInnerWebPage p) {
						return p.Items.Exists
						(
							delegate(Scenario s) {
								return ((PPTScenario)s).Number.Trim() == address.Trim();
							}
						);
					}
				);
			}
			#endregion

			#region metodi
			/// <summary>
			/// Writes every number back with the "0#" prefix, so a value read as "3#12" is saved as
			/// "0#12". It runs through INodeEntity or a ScenariosOmzNode reference; a call through
			/// a ScenariosNode reference runs the base Parse.
			/// </summary>
			public new String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<scenari>");
				foreach (ScenariosInnerWebPage innerWebPage in Pages) {
					sb.AppendLine(doubleSpace + String.Format("<pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
					if (innerWebPage.Description != String.Empty) {
						sb.AppendLine(tripleSpace + "<desc>" + innerWebPage.Description + "</desc>");
					}
					foreach (Scenario scenario in innerWebPage.Items) {
						sb.AppendLine(tripleSpace + String.Format("<tasto{0}>", innerWebPage.Items.IndexOf(scenario) + 1));
						sb.AppendLine(tripleSpace + tripleSpace + "<descrizione>" + scenario.Description + "</descrizione>");
						sb.AppendLine(tripleSpace + tripleSpace + "<where>" + String.Format("0#{0}", ((PPTScenario)scenario).Number) + "</where>");
						sb.AppendLine(tripleSpace + String.Format("</tasto{0}>", innerWebPage.Items.IndexOf(scenario) + 1));
					}
					sb.AppendLine(doubleSpace + String.Format("</pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
				}
				sb.Append(space + "</scenari>");

				return sb.ToString();
			}
			#endregion
		}
		#endregion

		#region luci
		/// <summary>
		/// Pages of lights, where each tasto holds descrizione, open and tipo. The protected
		/// constructor serves LightsOmzNode.
		/// </summary>
		internal class LightsNode : INodeEntity {
			#region membri pubblici

			internal List<LightsInnerWebPage> Pages = new List<LightsInnerWebPage>();

			#endregion

			#region .ctors
			protected LightsNode() {
			}

			internal LightsNode(XmlNode node) {
				try {
					foreach (XmlNode webPage in node.ChildNodes) {
						LightsInnerWebPage currentWebPage = new LightsInnerWebPage(webPage.SelectSingleNode("desc").InnerText ?? String.Empty);
						Pages.Add(currentWebPage);
						foreach (XmlNode key in webPage.ChildNodes) {
							if (key.Name.Contains("tasto")) {
								Light currentLight = new Light(key.SelectSingleNode("descrizione").InnerText);
								currentLight.Address = key.SelectSingleNode("open").InnerText;
								currentLight.SetType(key.SelectSingleNode("tipo").InnerText);
								currentWebPage.AddLight(currentLight);
							}
						}
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi d'interfaccia con la griglia
			/// <summary>
			/// Describes the light's GetWhere value through a point-to-point
			/// AutomationAddressUtility.
			/// </summary>
			internal string GetDescriptionFormAddress(Light light) {
				AutomationAddressUtility plugin = new AutomationAddressUtility(GenericUtilities.AppLanguage, false, 0, AddressType.PointToPoint, false, false, true);
				plugin.SetValues(new ArrayList() { light.GetWhere() });
				return plugin.GetDescription();
			}
			#endregion

			#region metodi interni
			/// <summary>
			/// Takes the fourth '*'-separated part of the address and removes "##", so "*1*1*25##"
			/// gives "25". Non-numeric results and 0, "100" or one-digit values below 10 are never
			/// reported as used. The same filter applies to each stored light's GetWhere, and the
			/// match is plain string equality, so "25" and "025" differ. An address with fewer than
			/// four parts throws.
			/// </summary>
			internal bool CheckIfLightAddressUsed(String address) {
				String compString = address.Split('*')[3].Replace("##", String.Empty);
				int intCompString;

				if (int.TryParse(compString, out intCompString) == false) {
					return false;
				}

				if (intCompString == 0 || compString == "100" || (compString.Length == 1 && intCompString < 10)) {
					return false;
				}

				foreach (LightsInnerWebPage page in this.Pages) {
					foreach (Light light in page.Items) {
						String lightWhere = light.GetWhere();
						int intLightWhere;

						if (int.TryParse(lightWhere, out intLightWhere) == false) {
							continue;
						}

						if (intLightWhere == 0 || lightWhere == "100" || (lightWhere.Length == 1 && intLightWhere < 10)) {
							continue;
						}

						if (lightWhere == compString) {
							return true;
						}
					}
				}

				return false;
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<illuminazione>");
				foreach (LightsInnerWebPage innerWebPage in Pages) {
					sb.AppendLine(doubleSpace + String.Format("<pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
					if (innerWebPage.Description != String.Empty) {
						sb.AppendLine(tripleSpace + "<desc>" + innerWebPage.Description + "</desc>");
					}
					foreach (Light light in innerWebPage.Items) {
						sb.AppendLine(tripleSpace + String.Format("<tasto{0}>", innerWebPage.Items.IndexOf(light) + 1));
						sb.AppendLine(tripleSpace + tripleSpace + "<descrizione>" + light.Description + "</descrizione>");
						sb.AppendLine(tripleSpace + tripleSpace + "<open>" + light.Address + "</open>");
						sb.AppendLine(tripleSpace + tripleSpace + "<tipo>" + light.GetType() + "</tipo>");
						sb.AppendLine(tripleSpace + String.Format("</tasto{0}>", innerWebPage.Items.IndexOf(light) + 1));
					}
					sb.AppendLine(doubleSpace + String.Format("</pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
				}
				sb.Append(space + "</illuminazione>");

				return sb.ToString();
			}
			#endregion

			#region metodi interni
			internal void AddPage(String description) {
				this.Pages.Add(new LightsInnerWebPage(description));
			}

			internal void RemovePage(Int32 index) {
				this.Pages.RemoveAt(index);
			}

			/// <summary>
			/// Uses the same placeholder technique as ScenariosNode.MovePage.
			/// </summary>
			internal void MovePage(int newIndex, int oldIndex) {
				LightsInnerWebPage page = this.Pages[oldIndex];
				this.Pages[oldIndex] = null;

				if (oldIndex < newIndex) {
					this.Pages.Insert(newIndex + 1, page);
				}
				else if (oldIndex > newIndex) {
					this.Pages.Insert(newIndex, page);
				}

				this.Pages.Remove(null);
			}
			#endregion
		}

		/// <summary>
		/// Reads where and type instead of open and tipo, and writes them back under those names.
		/// It lists INodeEntity again, so WebPagesNode calls its own Parse.
		/// </summary>
		internal class LightsOmzNode : LightsNode, INodeEntity {
			#region .ctors
			internal LightsOmzNode(XmlNode node) {
				try {
					foreach (XmlNode webPage in node.ChildNodes) {
						LightsInnerWebPage currentWebPage = new LightsInnerWebPage(webPage.SelectSingleNode("desc").InnerText ?? String.Empty);
						Pages.Add(currentWebPage);
						foreach (XmlNode key in webPage.ChildNodes) {
							if (key.Name.Contains("tasto")) {
								Light currentLight = new Light(key.SelectSingleNode("descrizione").InnerText);
								currentLight.Address = key.SelectSingleNode("where").InnerText;
								currentLight.SetType(key.SelectSingleNode("type").InnerText);
								currentWebPage.AddLight(currentLight);
							}
						}
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}
			#endregion

			#region metodi interni
			/// <summary>
			/// An address counts as used only when a light has the same trimmed Omz number and the
			/// same OmzType, so one number can serve different types.
			/// </summary>
			internal bool CheckIfOmzAddressUsed(String address, OmzAddressTypes addressType) {
				return Pages.Exists
				(
					delegate(LightsInnerWebPage p) {
						return p.Items.Exists
						(
							delegate(Light l) {
								return l.GetOmzNumber().Trim() == address.Trim() && l.OmzType == addressType;
							}
						);
					}
				);
			}
			#endregion

			#region metodi
			public new String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<illuminazione>");
				foreach (LightsInnerWebPage innerWebPage in Pages) {
					sb.AppendLine(doubleSpace + String.Format("<pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
					if (innerWebPage.Description != String.Empty) {
						sb.AppendLine(tripleSpace + "<desc>" + innerWebPage.Description + "</desc>");
					}
					foreach (Light light in innerWebPage.Items) {
						sb.AppendLine(tripleSpace + String.Format("<tasto{0}>", innerWebPage.Items.IndexOf(light) + 1));
						sb.AppendLine(tripleSpace + tripleSpace + "<descrizione>" + light.Description + "</descrizione>");
						sb.AppendLine(tripleSpace + tripleSpace + "<where>" + light.Address + "</where>");
						sb.AppendLine(tripleSpace + tripleSpace + "<type>" + light.GetType() + "</type>");
						sb.AppendLine(tripleSpace + String.Format("</tasto{0}>", innerWebPage.Items.IndexOf(light) + 1));
					}
					sb.AppendLine(doubleSpace + String.Format("</pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
				}
				sb.Append(space + "</illuminazione>");

				return sb.ToString();
			}
			#endregion
		}
		#endregion

		#region automatismi
		/// <summary>
		/// There is no try block here. A missing desc or open element throws into the WebPagesNode
		/// constructor, which reports BTException internalError. AutomationOmzNode reuses this
		/// constructor and Parse unchanged.
		/// </summary>
		internal class AutomationNode : INodeEntity {
			#region membri pubblici

			internal List<AutomationInnerWebPage> Pages = new List<AutomationInnerWebPage>();

			#endregion

			#region .ctors

			internal AutomationNode(XmlNode node) {
				foreach (XmlNode webPage in node.ChildNodes) {
					AutomationInnerWebPage currentWebPage = new AutomationInnerWebPage(webPage.SelectSingleNode("desc").InnerText ?? String.Empty);
					Pages.Add(currentWebPage);
					foreach (XmlNode key in webPage.ChildNodes) {
						if (key.Name.Contains("tasto")) {
							Automation currentAutomation = new Automation(key.SelectSingleNode("descrizione").InnerText);
							currentAutomation.Address = key.SelectSingleNode("open").InnerText;
							currentWebPage.AddAutomation(currentAutomation);
						}
					}
				}
			}

			#endregion

			#region metodi d'interfaccia con la griglia
			/// <summary>
			/// Builds the same point-to-point description as LightsNode, from the automation's
			/// GetWhere value.
			/// </summary>
			internal string GetDescriptionFormAddress(Automation automation) {
				AutomationAddressUtility plugin = new AutomationAddressUtility(GenericUtilities.AppLanguage, false, 0, AddressType.PointToPoint, false, false, true);
				plugin.SetValues(new ArrayList() { automation.GetWhere() });
				return plugin.GetDescription();
			}
			#endregion

			#region metodi interni
			/// <summary>
			/// Applies the same filtering and comparison as LightsNode.CheckIfLightAddressUsed to
			/// the automation items.
			/// </summary>
			internal bool CheckIfAutomationAddressUsed(String address) {
				String compString = address.Split('*')[3].Replace("##", String.Empty);
				int intCompString;

				if (int.TryParse(compString, out intCompString) == false) {
					return false;
				}

				if (intCompString == 0 || compString == "100" || (compString.Length == 1 && intCompString < 10)) {
					return false;
				}

				foreach (AutomationInnerWebPage page in this.Pages) {
					foreach (Automation automation in page.Items) {
						String automationWhere = automation.GetWhere();
						int intAutomationWhere;

						if (int.TryParse(automationWhere, out intAutomationWhere) == false) {
							continue;
						}

						if (intAutomationWhere == 0 || automationWhere == "100" || (automationWhere.Length == 1 && intAutomationWhere < 10)) {
							continue;
						}

						if (automationWhere == compString) {
							return true;
						}
					}
				}

				return false;
			}
			#endregion

			#region metodi

			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<automatismi>");
				foreach (AutomationInnerWebPage innerWebPage in Pages) {
					sb.AppendLine(doubleSpace + String.Format("<pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
					if (innerWebPage.Description != String.Empty) {
						sb.AppendLine(tripleSpace + "<desc>" + innerWebPage.Description + "</desc>");
					}
					foreach (Automation automation in innerWebPage.Items) {
						sb.AppendLine(tripleSpace + String.Format("<tasto{0}>", innerWebPage.Items.IndexOf(automation) + 1));
						sb.AppendLine(tripleSpace + tripleSpace + "<descrizione>" + automation.Description + "</descrizione>");
						sb.AppendLine(tripleSpace + tripleSpace + "<open>" + automation.Address + "</open>");
						sb.AppendLine(tripleSpace + String.Format("</tasto{0}>", innerWebPage.Items.IndexOf(automation) + 1));
					}
					sb.AppendLine(doubleSpace + String.Format("</pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
				}
				sb.Append(space + "</automatismi>");

				return sb.ToString();
			}

			internal void AddPage(String description) {
				this.Pages.Add(new AutomationInnerWebPage(description));
			}

			internal void RemovePage(Int32 index) {
				this.Pages.RemoveAt(index);
			}

			/// <summary>
			/// Uses the same placeholder technique as ScenariosNode.MovePage.
			/// </summary>
			internal void MovePage(int newIndex, int oldIndex) {
				AutomationInnerWebPage page = this.Pages[oldIndex];
				this.Pages[oldIndex] = null;

				if (oldIndex < newIndex) {
					this.Pages.Insert(newIndex + 1, page);
				}
				else if (oldIndex > newIndex) {
					this.Pages.Insert(newIndex, page);
				}

				this.Pages.Remove(null);
			}

			#endregion
		}

		/// <summary>
		/// Reads the same open-based format as AutomationNode and inherits its Parse, since it does
		/// not list INodeEntity again. It only adds the Omz address check that WebPagesNode uses
		/// through its automationNode field.
		/// </summary>
		internal class AutomationOmzNode : AutomationNode {
			#region .ctors
			internal AutomationOmzNode(XmlNode node) : base(node) {
			}
			#endregion

			#region metodi interni
			internal bool CheckIfOmzAddressUsed(String address, OmzAddressTypes addressType) {
				return Pages.Exists
				(
					delegate(AutomationInnerWebPage p) {
						return p.Items.Exists
						(
							delegate(Automation a) {
								return a.GetOmzNumber().Trim() == address.Trim() && a.OmzType == addressType;
							}
						);
					}
				);
			}
			#endregion
		}
		#endregion

		#region elettrodomestici
		/// <summary>
		/// Only descriptions are read; Parse regenerates each appliance's open address from its
		/// position.
		/// </summary>
		internal class AppliancesNode : INodeEntity {
			#region membri privati
			private readonly List<Appliance> _appliances = new List<Appliance>();
			#endregion

			#region .ctors
			internal AppliancesNode(XmlNode node) {
				foreach (XmlNode child in node.ChildNodes) {
					Appliance appliance = new Appliance();
					appliance.Description = child.SelectSingleNode("descrizione").InnerText;
					_appliances.Add(appliance);
				}
			}
			#endregion

			internal List<Appliance> GetAppliances {
				get {
					return _appliances;
				}
			}

			#region metodi interni
			/// <summary>
			/// The description is numbered one past the current count; no address is stored.
			/// </summary>
			internal void AddAppliance() {
				Appliance al = new Appliance();
				al.Description = Lang.description_applianceFormat(_appliances.Count + 1);
				this.GetAppliances.Add(al);
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<elettrodomestici>");
				foreach (Appliance appliance in _appliances) {
					sb.AppendLine(doubleSpace + String.Format("<tasto{0}>", _appliances.IndexOf(appliance) + 1));
					sb.AppendLine(tripleSpace + "<descrizione>" + appliance.Description + "</descrizione>");
					// The address embeds the 1-based position, so the third appliance gets
					// "*3*2*#3*##", and removing or reordering appliances changes the addresses
					// written.
					sb.AppendLine(tripleSpace + "<open>" + String.Format("*3*2*#{0}*##", _appliances.IndexOf(appliance) + 1) + "</open>");
					sb.AppendLine(doubleSpace + String.Format("</tasto{0}>", _appliances.IndexOf(appliance) + 1));
				}
				sb.Append(space + "</elettrodomestici>");

				return sb.ToString();
			}
			#endregion
		}
		#endregion

		#region controllo temperatura

		/// <summary>
		/// Reads the temperature control sections from the pagine_web element: a 99-zone unit from
		/// termo, 4-zone units from termo_CU4Z entries, uncontrolled zones and external probes.
		/// Both unit types share one range of control unit ids.
		/// </summary>
		internal class TempControlNode : INodeEntity {

			/// <summary>
			/// Selects the unit class for CountControlUnits and AddControlUnit.
			/// </summary>
			internal enum ControlUnitTypes {
				Zones99 = 1,
				Zones4 = 2
			}

			#region membri privati

			private readonly List<ControlUnit> _controlUnits = new List<ControlUnit>();
			private readonly List<Zone> _notControlledZones = new List<Zone>();
			private readonly List<ExternalProbe> _externalProbesZones = new List<ExternalProbe>();

			#endregion

			#region membri pubblici

			/// <summary>
			/// Stays "0" when termo has no mail_diag element.
			/// </summary>
			internal String TemperatureControlDiagnostics = "0";

			#endregion

			#region .ctors

			/// <summary>
			/// Used by TempControlOmzNode, which fills its own pages and leaves these lists empty.
			/// </summary>
			protected TempControlNode() {
			}

			internal TempControlNode(XmlNode node) {

				int controlUnitCount = 0;

				foreach (XmlNode child in node.ChildNodes) {

					// Only an element named exactly termo that has a zone child produces the
					// 99-zone unit. Its zone, prog_inv, prog_est, sce_inv and sce_est children use
					// nome, num and tipo.
					if (child.Name == "termo") {

						if (child.SelectSingleNode("mail_diag") != null) {
							TemperatureControlDiagnostics = child.SelectSingleNode("mail_diag").InnerText;
						}

						if (child.SelectSingleNode("zone") != null) {
							// Control unit ids start at 0 here, as new units' ids do, in document
							// order, shared by both unit types.
							ControlUnit99Zones controlUnit = new ControlUnit99Zones(controlUnitCount++);
							ControlUnits.Add(controlUnit);
							foreach (XmlNode grandchild in child) {
								if (grandchild.Name.Contains("mail_diag")) {
									continue;
								}
								if (grandchild.Name.Contains("zone")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitZone controlUnitZone = new ControlUnitZone(ancestor.SelectSingleNode("nome").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										// Enum.Parse accepts the numeric text that Parse writes
										// with (int)Type, so "2" maps back to the member whose
										// value is 2.
										controlUnitZone.Type = (ControlUnitZone.TypeOfZones)Enum.Parse(typeof(ControlUnitZone.TypeOfZones), ancestor.SelectSingleNode("tipo").InnerText);
										controlUnitZone.Fancoil = ancestor.SelectSingleNode("fan-coil").InnerText;
										controlUnit.AddZone(controlUnitZone);
									}
								}
								if (grandchild.Name.Contains("prog_inv")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitProgram controlUnitProgram = new ControlUnitWinterProgram(ancestor.SelectSingleNode("nome").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										controlUnit.AddProgram(controlUnitProgram);
									}
								}
								if (grandchild.Name.Contains("prog_est")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitProgram controlUnitProgram = new ControlUnitSummerProgram(ancestor.SelectSingleNode("nome").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										controlUnit.AddProgram(controlUnitProgram);
									}
								}
								if (grandchild.Name.Contains("sce_inv")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitProgram controlUnitProgram = new ControlUnitWinterProgram(ancestor.SelectSingleNode("nome").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										controlUnit.AddScenarioProgram(controlUnitProgram);
									}
								}
								if (grandchild.Name.Contains("sce_est")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitProgram controlUnitProgram = new ControlUnitSummerProgram(ancestor.SelectSingleNode("nome").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										controlUnit.AddScenarioProgram(controlUnitProgram);
									}
								}
							}
						}
					}

					// This check runs for each child, so termo_CU4Z entries are read only while no
					// 99-zone unit has been read. In the order Parse writes, with termo first, a
					// 99-zone unit causes the later 4-zone units to be skipped. Their children use
					// name, num and type.
					if (ControlUnits.Exists(delegate(ControlUnit cu) { return cu is ControlUnit99Zones; }) == false) {

						if (child.Name.Contains("termo_CU4Z")) {
							ControlUnit4Zones controlUnit = new ControlUnit4Zones(controlUnitCount++);
							ControlUnits.Add(controlUnit);
							foreach (XmlNode grandchild in child) {
								if (grandchild.Name.Contains("zones")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitZone controlUnitZone = new ControlUnitZone(ancestor.SelectSingleNode("name").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										controlUnitZone.Type = (ControlUnitZone.TypeOfZones)Enum.Parse(typeof(ControlUnitZone.TypeOfZones), ancestor.SelectSingleNode("type").InnerText);
										controlUnitZone.Fancoil = ancestor.SelectSingleNode("fan-coil").InnerText;
										controlUnit.AddZone(controlUnitZone);
									}
								}
								if (grandchild.Name.Contains("winter_prog")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitProgram controlUnitProgram = new ControlUnitWinterProgram(ancestor.SelectSingleNode("name").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										controlUnit.AddProgram(controlUnitProgram);
									}
								}
								if (grandchild.Name.Contains("summer_prog")) {
									foreach (XmlNode ancestor in grandchild) {
										ControlUnitProgram controlUnitProgram = new ControlUnitSummerProgram(ancestor.SelectSingleNode("name").InnerText, Int32.Parse(ancestor.SelectSingleNode("num").InnerText));
										controlUnit.AddProgram(controlUnitProgram);
									}
								}
							}
						}
					}
					// Uncontrolled zones and external probes are read regardless of the control
					// units. A probe's scs value becomes its address, and num becomes its sensor
					// address.
					if (child.Name.Contains("termo_uncontrolled_zone")) {
						foreach (XmlNode grandchild in child) {
							Zone z = new Zone(grandchild.SelectSingleNode("name").InnerText, Int32.Parse(grandchild.SelectSingleNode("num").InnerText));
							this._notControlledZones.Add(z);
						}
					}
					if (child.Name.Contains("termo_external_probes")) {
						foreach (XmlNode grandchild in child) {
							String name = grandchild.SelectSingleNode("name").InnerText;
							int address = Int32.Parse(grandchild.SelectSingleNode("scs").InnerText);
							String sensorAddress = grandchild.SelectSingleNode("num").InnerText;

							ExternalProbe z = new ExternalProbe(name, address, sensorAddress);
							this._externalProbesZones.Add(z);
						}
					}
				}
			}

			#endregion

			#region metodi pubblici

			internal List<ControlUnit> ControlUnits {

				get {
					return this._controlUnits;
				}
			}

			internal List<Zone> NotControlledZones {
				get {
					return this._notControlledZones;
				}
			}

			internal List<ExternalProbe> ExternalProbesZones {
				get {
					return this._externalProbesZones;
				}
			}

			#endregion

			#region metodi d'interfaccia con la griglia

			/// <summary>
			/// Returns -1 for a value outside the enum.
			/// </summary>
			internal int CountControlUnits(ControlUnitTypes controlUnitTypes) {
				switch (controlUnitTypes) {
					case ControlUnitTypes.Zones99:
						return _controlUnits.FindAll(delegate(ControlUnit cu) { return cu is ControlUnit99Zones; }).Count;
					case ControlUnitTypes.Zones4:
						return _controlUnits.FindAll(delegate(ControlUnit cu) { return cu is ControlUnit4Zones; }).Count;
				}

				return -1;
			}

			#endregion

			#region metodi interni

			/// <summary>
			/// Picks the lowest id not used by any unit of either type and returns it; for example,
			/// ids 0 and 2 give 1. A return of -1 means no id was found and nothing was added.
			/// </summary>
			internal int AddControlUnit(ControlUnitTypes controlUnitTypes) {
				int i = GetControlUnitFreeId();

				if (i != -1) {
					switch (controlUnitTypes) {
						case ControlUnitTypes.Zones99:
							ControlUnits.Add(new ControlUnit99Zones(i));
							break;
						case ControlUnitTypes.Zones4:
							ControlUnits.Add(new ControlUnit4Zones(i));
							break;
					}
				}

				return i;
			}

			/// <summary>
			/// A 4-zone unit that already has zones continues from its last zone's address plus
			/// one, so zones 5 and 6 give 7. The first zone of a 4-zone unit and any zone of a
			/// 99-zone unit take the first free address instead. The description is numbered one
			/// past the unit's zone count.
			/// </summary>
			internal void AddControlUnitZone(ControlUnit controlUnit, bool isFirst) {
				if (isFirst == false &&
					(controlUnit is ControlUnit4Zones)) {

					controlUnit.AddZone(new ControlUnitZone(Lang.description_controlUnitZonesFormat(controlUnit.Zones.Count + 1), Int32.Parse(controlUnit.Zones[controlUnit.Zones.Count - 1].Address) + 1));
				}
				else {
					controlUnit.AddZone(new ControlUnitZone(Lang.description_controlUnitZonesFormat(controlUnit.Zones.Count + 1), GetFirstFreeZoneAddress(controlUnit is ControlUnit4Zones)));
				}
			}

			/// <summary>
			/// Uncontrolled zones take the first address that is free under the single-address
			/// rule.
			/// </summary>
			internal void AddNotControlledZone() {
				_notControlledZones.Add(new Zone(Lang.description_zonesFormat(_notControlledZones.Count + 1), GetFirstFreeZoneAddress(false)));
			}

			/// <summary>
			/// External probes take the first free address from 1 to 9.
			/// </summary>
			internal void AddExternalProbeZone() {
				_externalProbesZones.Add(new ExternalProbe(Lang.description_zonesFormat(_externalProbesZones.Count + 1), GetFirstFreeExternalProbeZoneAddress()));
			}

			/// <summary>
			/// Returns null when no unit has this id.
			/// </summary>
			internal ControlUnit GetControlUnitById(int id) {
				return ControlUnits.Find(delegate(ControlUnit cu) { return cu.Id == id; });
			}

			/// <summary>
			/// Pads to two digits, so "5" becomes "05".
			/// </summary>
			internal String GetZoneDescriptionFromAddress(ControlUnitZone unitControlUnitZone) {
				return unitControlUnitZone.Address.PadLeft(2, '0');
			}

			/// <summary>
			/// Probe addresses are returned as they are; other zones are padded like control unit
			/// zones.
			/// </summary>
			internal String GetZoneDescriptionFromAddress(Zone zone) {
				if (zone is ExternalProbe) {
					return ((ExternalProbe)zone).Address;
				}
				return zone.Address.PadLeft(2, '0');
			}

			/// <summary>
			/// An address is taken when any control unit's own check reports it or an uncontrolled
			/// zone conflicts with it; the 4-zone flag is passed to both checks.
			/// </summary>
			internal bool CheckIfZoneAddressUsed(int address, bool isControlUnit4Zones) {
				return ControlUnits.Exists(delegate(ControlUnit cu) { return cu.CheckIfZoneAddressUsed(address, isControlUnit4Zones); })
					   || CheckIfNotControlledZoneAddressUsed(address, isControlUnit4Zones);
			}

			/// <summary>
			/// Scans 1 to 99 and throws noMoreFreeAddress when all are taken.
			/// </summary>
			internal int GetFirstFreeZoneAddress(bool isControlUnit4Zones) {
				for (int i = 1; i <= 99; i++) {
					if (CheckIfZoneAddressUsed(i, isControlUnit4Zones) == false) {
						return i;
					}
				}

				throw new BTException((int)ErrorCodes.noMoreFreeAddress);
			}

			/// <summary>
			/// Scans 1 to 9 and throws noMoreFreeAddress when all are taken.
			/// </summary>
			internal int GetFirstFreeExternalProbeZoneAddress() {
				for (int i = 1; i <= 9; i++) {
					if (CheckIfExternalProbeAddressUsed(i) == false) {
						return i;
					}
				}

				throw new BTException((int)ErrorCodes.noMoreFreeAddress);
			}

			/// <summary>
			/// Each probe Address must parse as an integer.
			/// </summary>
			internal bool CheckIfExternalProbeAddressUsed(int address) {
				if (ExternalProbesZones.Exists(delegate(ExternalProbe z) { return Int32.Parse(z.Address) == address; })) {
					return true;
				}

				return false;
			}

			#endregion

			#region metodi privati

			/// <summary>
			/// For a 4-zone unit the address starts a block of four, so any uncontrolled zone from
			/// address to address + 3 conflicts; address 5 is taken if a zone uses 5, 6, 7 or 8.
			/// Otherwise only an exact match counts.
			/// </summary>
			private bool CheckIfNotControlledZoneAddressUsed(int address, bool isControlUnit4Zones) {
				if (isControlUnit4Zones == false) {
					return NotControlledZones.Exists(delegate(Zone z) { return Int32.Parse(z.Address) == address; });
				}

				for (int j = address; j <= (address + 3); j++) {
					int jRef = j;
					if (NotControlledZones.Exists(delegate(Zone z) { return Int32.Parse(z.Address) == jRef; })) {
						return true;
					}
				}

				return false;
			}

			/// <summary>
			/// Returns the lowest id from 0 that no unit uses.
			/// </summary>
			private int GetControlUnitFreeId() {
				for (int i = 0; i < Int32.MaxValue; i++) {
					int iRef = i;
					if (ControlUnits.Exists(delegate(ControlUnit cu) { return cu.Id == iRef; }) == false) {
						return i;
					}
				}

				return -1;
			}


			#endregion

			#region metodi

			/// <summary>
			/// Writes the termo element with mail_diag. When there is a 99-zone unit, it adds the
			/// first one's zones, winter and summer programs and scenario programs, numbering each
			/// kind from 1 separately. The 4-zone units, uncontrolled zones and probes follow as
			/// sibling elements.
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();
				int controlUnit4ZonesCount = 0;

				sb.AppendLine(space + "<termo>");

				sb.AppendLine(doubleSpace + "<mail_diag>" + TemperatureControlDiagnostics + "</mail_diag>");

				ControlUnit99Zones controlUnit99 = (ControlUnit99Zones)this._controlUnits.Find(delegate(ControlUnit cu) { return cu is ControlUnit99Zones; });
				int i;

				if (controlUnit99 != null) {
					sb.AppendLine(doubleSpace + "<zone>");
					foreach (ControlUnitZone controlUnit99Zone in controlUnit99.Zones) {
						sb.AppendLine(tripleSpace + String.Format("<zona{0}>", (controlUnit99.Zones.IndexOf(controlUnit99Zone) + 1)));
						sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit99Zone.Address + "</num>");
						sb.AppendLine(tripleSpace + tripleSpace + "<nome>" + controlUnit99Zone.Description + "</nome>");
						sb.AppendLine(tripleSpace + tripleSpace + "<tipo>" + (int)controlUnit99Zone.Type + "</tipo>");
						sb.AppendLine(tripleSpace + tripleSpace + "<fan-coil>" + controlUnit99Zone.Fancoil + "</fan-coil>");
						sb.AppendLine(tripleSpace + String.Format("</zona{0}>", (controlUnit99.Zones.IndexOf(controlUnit99Zone) + 1)));
					}
					sb.AppendLine(doubleSpace + "</zone>");

					sb.AppendLine(doubleSpace + "<prog_inv>");
					i = 0;
					foreach (ControlUnitProgram controlUnit99Program in controlUnit99.Programs) {
						if (controlUnit99Program is ControlUnitWinterProgram) {
							i++;
							sb.AppendLine(tripleSpace + String.Format("<progri{0}>", i));
							sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit99Program.Number + "</num>");
							sb.AppendLine(tripleSpace + tripleSpace + "<nome>" + controlUnit99Program.Description + "</nome>");
							sb.AppendLine(tripleSpace + String.Format("</progri{0}>", i));
						}
					}
					sb.AppendLine(doubleSpace + "</prog_inv>");

					sb.AppendLine(doubleSpace + "<prog_est>");
					i = 0;
					foreach (ControlUnitProgram controlUnit99Program in controlUnit99.Programs) {
						if (controlUnit99Program is ControlUnitSummerProgram) {
							i++;
							sb.AppendLine(tripleSpace + String.Format("<progre{0}>", i));
							sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit99Program.Number + "</num>");
							sb.AppendLine(tripleSpace + tripleSpace + "<nome>" + controlUnit99Program.Description + "</nome>");
							sb.AppendLine(tripleSpace + String.Format("</progre{0}>", i));
						}
					}
					sb.AppendLine(doubleSpace + "</prog_est>");

					sb.AppendLine(doubleSpace + "<sce_inv>");
					i = 0;
					foreach (ControlUnitProgram controlUnit99ScenarioProgram in controlUnit99.ScenarioPrograms) {
						if (controlUnit99ScenarioProgram is ControlUnitWinterProgram) {
							i++;
							sb.AppendLine(tripleSpace + String.Format("<sceni{0}>", i));
							sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit99ScenarioProgram.Number + "</num>");
							sb.AppendLine(tripleSpace + tripleSpace + "<nome>" + controlUnit99ScenarioProgram.Description + "</nome>");
							sb.AppendLine(tripleSpace + String.Format("</sceni{0}>", i));
						}
					}
					sb.AppendLine(doubleSpace + "</sce_inv>");

					sb.AppendLine(doubleSpace + "<sce_est> ");
					i = 0;
					foreach (ControlUnitProgram controlUnit99ScenarioProgram in controlUnit99.ScenarioPrograms) {
						if (controlUnit99ScenarioProgram is ControlUnitSummerProgram) {
							i++;
							sb.AppendLine(tripleSpace + String.Format("<scene{0}>", i));
							sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit99ScenarioProgram.Number + "</num>");
							sb.AppendLine(tripleSpace + tripleSpace + "<nome>" + controlUnit99ScenarioProgram.Description + "</nome>");
							sb.AppendLine(tripleSpace + String.Format("</scene{0}>", i));
						}
					}
					sb.AppendLine(doubleSpace + "</sce_est>");
				}

				// The closing tag gets a line break only when another section follows. The last
				// section ends without one, so WebPagesNode's AppendLine does not leave a blank
				// line. The closing tags further down follow a similar rule.
				if ((_notControlledZones.Count > 0) || (ExternalProbesZones.Count > 0) || _controlUnits.FindAll(delegate(ControlUnit cu) { return cu is ControlUnit4Zones; }).Count > 0) {
					sb.AppendLine(space + "</termo>");
				}
				else {
					sb.Append(space + "</termo>");
				}

				// In the tag, 4-zone units are numbered by their position among 4-zone units,
				// while the name uses the unit's Id plus one; a unit with Id 2 written first is
				// termo_CU4Z_1 with its name formatted from 3. The reader matches on termo_CU4Z
				// and ignores the suffix.
				foreach (ControlUnit controlUnit4 in _controlUnits.FindAll(delegate(ControlUnit cu) { return cu is ControlUnit4Zones; })) {
					controlUnit4ZonesCount++;
					sb.AppendLine(space + String.Format("<termo_CU4Z_{0}>", controlUnit4ZonesCount));
					sb.AppendLine(doubleSpace + String.Format("<name>{0}</name>", Lang.genericText_controlUnit4ZonesFormat(controlUnit4.Id + 1)));
					sb.AppendLine(doubleSpace + "<zones>");
					foreach (ControlUnitZone controlUnit4Zone in controlUnit4.Zones) {
						sb.AppendLine(tripleSpace + String.Format("<zone{0}>", (controlUnit4.Zones.IndexOf(controlUnit4Zone) + 1)));
						sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit4Zone.Address + "</num>");
						sb.AppendLine(tripleSpace + tripleSpace + "<name>" + controlUnit4Zone.Description + "</name>");
						sb.AppendLine(tripleSpace + tripleSpace + "<type>" + (int)controlUnit4Zone.Type + "</type>");
						sb.AppendLine(tripleSpace + tripleSpace + "<fan-coil>" + controlUnit4Zone.Fancoil + "</fan-coil>");
						sb.AppendLine(tripleSpace + String.Format("</zone{0}>", (controlUnit4.Zones.IndexOf(controlUnit4Zone) + 1)));
					}
					sb.AppendLine(doubleSpace + "</zones>");

					sb.AppendLine(doubleSpace + "<winter_prog>");
					i = 0;
					foreach (ControlUnitProgram controlUnit4Program in controlUnit4.Programs) {
						if (controlUnit4Program is ControlUnitWinterProgram) {
							i++;
							sb.AppendLine(tripleSpace + String.Format("<prog{0}>", i));
							sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit4Program.Number + "</num>");
							sb.AppendLine(tripleSpace + tripleSpace + "<name>" + controlUnit4Program.Description + "</name>");
							sb.AppendLine(tripleSpace + String.Format("</prog{0}>", i));
						}
					}
					sb.AppendLine(doubleSpace + "</winter_prog>");

					sb.AppendLine(doubleSpace + "<summer_prog>");
					i = 0;
					foreach (ControlUnitProgram controlUnit4Program in controlUnit4.Programs) {
						if (controlUnit4Program is ControlUnitSummerProgram) {
							i++;
							sb.AppendLine(tripleSpace + String.Format("<prog{0}>", i));
							sb.AppendLine(tripleSpace + tripleSpace + "<num>" + controlUnit4Program.Number + "</num>");
							sb.AppendLine(tripleSpace + tripleSpace + "<name>" + controlUnit4Program.Description + "</name>");
							sb.AppendLine(tripleSpace + String.Format("</prog{0}>", i));
						}
					}
					sb.AppendLine(doubleSpace + "</summer_prog>");

					// The line break is dropped only when no uncontrolled zones or probes follow
					// and this unit is the last entry of the whole _controlUnits list.
					if ((_notControlledZones.Count > 0) || (ExternalProbesZones.Count > 0) || (_controlUnits.IndexOf(controlUnit4) != (_controlUnits.Count - 1))) {
						sb.AppendLine(space + String.Format("</termo_CU4Z_{0}>", controlUnit4ZonesCount));
					}
					else {
						sb.Append(space + String.Format("</termo_CU4Z_{0}>", controlUnit4ZonesCount));
					}
				}

				if (_notControlledZones.Count > 0) {
					sb.AppendLine(space + "<termo_uncontrolled_zone>");
					foreach (Zone zone in _notControlledZones) {
						sb.AppendLine(doubleSpace + String.Format("<zone{0}>", _notControlledZones.IndexOf(zone) + 1));
						sb.AppendLine(tripleSpace + "<num>" + zone.Address + "</num>");
						sb.AppendLine(tripleSpace + "<name>" + zone.Description + "</name>");
						sb.AppendLine(doubleSpace + String.Format("</zone{0}>", _notControlledZones.IndexOf(zone) + 1));
					}
					if (_externalProbesZones.Count > 0) {
						sb.AppendLine(space + "</termo_uncontrolled_zone>");
					}
					else {
						sb.Append(space + "</termo_uncontrolled_zone>");
					}
				}

				if (_externalProbesZones.Count > 0) {
					sb.AppendLine(space + "<termo_external_probes>");
					foreach (ExternalProbe zone in _externalProbesZones) {
						sb.AppendLine(doubleSpace + String.Format("<probe{0}>", _externalProbesZones.IndexOf(zone) + 1));
						sb.AppendLine(tripleSpace + "<name>" + zone.Description + "</name>");
						sb.AppendLine(tripleSpace + "<scs>" + zone.Address + "</scs>");
						sb.AppendLine(tripleSpace + "<num>" + zone.SensorAddress + "</num>");
						sb.AppendLine(doubleSpace + String.Format("</probe{0}>", _externalProbesZones.IndexOf(zone) + 1));
					}
					sb.Append(space + "</termo_external_probes>");
				}

				return sb.ToString();
			}

			#endregion
		}

		/// <summary>
		/// This class lists INodeEntity again, so interface calls reach the Omz Parse. That Parse
		/// writes pages of devices, not control units.
		/// </summary>
		internal class TempControlOmzNode : TempControlNode, INodeEntity {
			#region membri pubblici

			/// <summary>
			/// Pages of temperature devices, written instead of the control unit lists held by the
			/// base class.
			/// </summary>
			internal List<TempControlInnerWebPage> Pages = new List<TempControlInnerWebPage>();

			#endregion

			#region .ctors

			/// <summary>
			/// Receives the termo element itself. mail_diag is taken from its text, and each child
			/// whose name contains pagina becomes a page whose device entries hold descrizione,
			/// address and type.
			/// </summary>
			internal TempControlOmzNode(XmlNode node) {
				try {
					foreach (XmlNode child in node.ChildNodes) {
						if (child.Name.Contains("mail_diag")) {
							this.TemperatureControlDiagnostics = child.InnerText;
							continue;
						}
						if (child.Name.Contains("pagina")) {
							TempControlInnerWebPage currentWebPage = new TempControlInnerWebPage(child.SelectSingleNode("desc").InnerText ?? String.Empty);
							this.Pages.Add(currentWebPage);
							foreach (XmlNode grandchild in child) {
								if (grandchild.Name.Contains("device")) {
									TempControl currentTempControl = new TempControl(grandchild.SelectSingleNode("descrizione").InnerText);
									currentTempControl.Address = grandchild.SelectSingleNode("address").InnerText;
									currentTempControl.SetObjectType(grandchild.SelectSingleNode("type").InnerText);
									currentWebPage.AddTempControl(currentTempControl);
								}
							}
						}
					}
				}
				catch {
					throw new BTException((int)ErrorCodes.internalError);
				}
			}

			#endregion

			#region metodi interni
			/// <summary>
			/// Same rule as LightsOmzNode: the trimmed Omz number and the OmzType must both match.
			/// </summary>
			internal bool CheckIfOmzAddressUsed(String address, OmzAddressTypes addressType) {
				return Pages.Exists
				(
					delegate(TempControlInnerWebPage p) {
						return p.Items.Exists
						(
							delegate(TempControl t) {
								return t.GetOmzNumber().Trim() == address.Trim() && t.OmzType == addressType;
							}
						);
					}
				);
			}
			#endregion

			#region metodi

			public new String Parse() {
				StringBuilder sb = new StringBuilder();

				// mail_diag is written as a child of termo, where the Omz constructor reads it.
				sb.AppendLine(space + "<termo>");
				sb.AppendLine(doubleSpace + "<mail_diag>" + TemperatureControlDiagnostics + "</mail_diag>");
				// Pages and devices are renumbered from their positions, and a page with an empty
				// description gets no desc element.
				foreach (TempControlInnerWebPage page in Pages) {
					sb.AppendLine(doubleSpace + String.Format("<pagina{0}>", Pages.IndexOf(page) + 1));
					if (page.Description != String.Empty) {
						sb.AppendLine(tripleSpace + "<desc>" + page.Description + "</desc>");
					}
					foreach (TempControl tc in page.Items) {
						sb.AppendLine(tripleSpace + String.Format("<device{0}>", page.Items.IndexOf(tc) + 1));
						sb.AppendLine(tripleSpace + tripleSpace + "<descrizione>" + tc.Description + "</descrizione>");
						sb.AppendLine(tripleSpace + tripleSpace + "<address>" + tc.Address + "</address>");
						sb.AppendLine(tripleSpace + tripleSpace + "<type>" + tc.GetObjectType() + "</type>");
						sb.AppendLine(tripleSpace + String.Format("</device{0}>", page.Items.IndexOf(tc) + 1));
					}
					sb.AppendLine(doubleSpace + String.Format("</pagina{0}>", Pages.IndexOf(page) + 1));
				}
				sb.Append(space + "</termo>");

				return sb.ToString();
			}
			#endregion

			#region metodi interni
			internal void AddPage(String description) {
				this.Pages.Add(new TempControlInnerWebPage(description));
			}

			internal void RemovePage(Int32 index) {
				this.Pages.RemoveAt(index);
			}

			/// <summary>
			/// Uses the same placeholder technique as ScenariosNode.MovePage.
			/// </summary>
			internal void MovePage(int newIndex, int oldIndex) {
				TempControlInnerWebPage page = this.Pages[oldIndex];
				this.Pages[oldIndex] = null;

				if (oldIndex < newIndex) {
					this.Pages.Insert(newIndex + 1, page);
				}
				else if (oldIndex > newIndex) {
					this.Pages.Insert(newIndex, page);
				}

				this.Pages.Remove(null);
			}

			#endregion
		}
		#endregion

		#region allarmi
		/// <summary>
		/// Holds auxiliaries and alarm zones in one list; the two kinds have separate number
		/// ranges.
		/// </summary>
		internal class AlarmsNode : INodeEntity {
			#region enumerazioni
			internal enum AlarmTypes {
				Auxiliary = 1,
				Zone
			}
			#endregion

			#region membri privati
			private readonly List<Alarm> _alarms = new List<Alarm>();
			#endregion

			#region .ctors
			/// <summary>
			/// There is no try block here, so failures propagate to WebPagesNode's catch. An
			/// auxiliary's number is taken from its element name, so ausiliario3 gives 3.
			/// </summary>
			internal AlarmsNode(XmlNode node) {
				foreach (XmlNode child in node.ChildNodes) {
					if (child.Name.Contains("ausiliari")) {
						foreach (XmlNode grandchild in child.ChildNodes) {
							if (grandchild.Name.Contains("ausiliario")) {
								String n = grandchild.Name.Replace("ausiliario", String.Empty);
								_alarms.Add(new Auxiliary(Int32.Parse(n), grandchild.InnerText));
							}
						}
					}
					if (child.Name.Contains("zone")) {
						foreach (XmlNode grandchild in child.ChildNodes) {
							// The length limit keeps only zona followed by at most two digits,
							// such as zona12. It excludes longer names such as is_mon_zona1, whose
							// value is fetched separately for the matching number.
							if (grandchild.Name.Contains("zona") && grandchild.Name.Length <= 6) { //alcuni configuratori (ad es. 13Z) tengono nei nodi solo telecamera di default
								String n = grandchild.Name.Replace("zona", String.Empty);
								AlarmZone al = new AlarmZone(grandchild.InnerText, Int32.Parse(n));
								al.SurvCameraMode = child.SelectSingleNode(String.Format("is_mon_zona{0}", n)).InnerText;
								_alarms.Add(al);
							}
						}
					}
				}
			}
			#endregion

			#region metodi pubblici

			internal List<Alarm> Alarms {
				get {
					return this._alarms;
				}
			}

			#endregion

			#region metodi interni
			/// <summary>
			/// Both GetAlarmFreeNumber calls see the same list and return the same number.
			/// Auxiliaries use 1 to 9; when all are taken, the number is -1 and the default
			/// description is empty.
			/// </summary>
			internal void AddAuxiliary() {
				_alarms.Add(new Auxiliary(GetAlarmFreeNumber(AlarmTypes.Auxiliary), GetDefaultDescriptionFromNumber(GetAlarmFreeNumber(AlarmTypes.Auxiliary))));
			}

			/// <summary>
			/// Zones use numbers 1 to 8; the description is numbered one past the existing zones.
			/// </summary>
			internal void AddZone() {
				_alarms.Add(new AlarmZone(Lang.description_alarmZonesFormat
					(_alarms.FindAll
					(delegate(Alarm al) {
						return al is AlarmZone;
					}).Count + 1), GetAlarmFreeNumber(AlarmTypes.Zone)));
			}

			/// <summary>
			/// Inserts a second reference one place up, then removes the original, now shifted to
			/// index + 1; moving C in [A,B,C] gives [A,C,B,C] and then [A,C,B]. Returns false when
			/// the alarm is absent or already first. Parse writes a sorted copy, so this order
			/// affects only the list.
			/// </summary>
			internal bool MoveUpAlarm(Alarm alarm) {
				if (_alarms.Contains(alarm) == false) {
					return false;
				}

				if (_alarms.IndexOf(alarm) == 0) {
					return false;
				}

				int index = _alarms.IndexOf(alarm);
				_alarms.Insert(index - 1, alarm);
				_alarms.RemoveAt(index + 1);

				return true;
			}

			/// <summary>
			/// Inserts a second reference two places on, past its neighbour, then removes the
			/// original; moving A in [A,B,C] gives [A,B,A,C] and then [B,A,C]. Returns false when
			/// the alarm is absent or already last.
			/// </summary>
			internal bool MoveDownAlarm(Alarm alarm) {
				if (_alarms.Contains(alarm) == false) {
					return false;
				}

				if (_alarms.IndexOf(alarm) == _alarms.Count - 1) {
					return false;
				}

				int index = _alarms.IndexOf(alarm);
				_alarms.Insert(index + 2, alarm);
				_alarms.RemoveAt(index);

				return true;
			}

			/// <summary>
			/// Returns -1 for a value outside the enum.
			/// </summary>
			internal int CountAlarms(AlarmTypes alarmTypes) {
				switch (alarmTypes) {
					case AlarmTypes.Auxiliary:
						return _alarms.FindAll(delegate(Alarm al) { return al is Auxiliary; }).Count;
					case AlarmTypes.Zone:
						return _alarms.FindAll(delegate(Alarm al) { return al is AlarmZone; }).Count;
				}

				return -1;
			}

			/// <summary>
			/// Numbers are compared within one kind, so auxiliary 3 and zone 3 can coexist.
			/// </summary>
			internal bool CheckIfAlarmNumberUsed(int number, AlarmTypes alarmTypes) {
				if (alarmTypes == AlarmTypes.Auxiliary) {
					return _alarms.Exists(delegate(Alarm z) { return Int32.Parse(z.Number) == number && z is Auxiliary; });
				}

				return _alarms.Exists(delegate(Alarm z) { return Int32.Parse(z.Number) == number && z is AlarmZone; });
			}
			#endregion

			#region metodi privati
			/// <summary>
			/// Returns the lowest unused number of that kind, from 1 to 9 for auxiliaries and 1 to
			/// 8 for zones, or -1 when all are used.
			/// </summary>
			int GetAlarmFreeNumber(AlarmTypes alarmTypes) {
				for (int i = 1; i <= ((alarmTypes == AlarmTypes.Auxiliary) ? 9 : 8); i++) {
					int iRef = i;
					if (_alarms.Exists(delegate(Alarm al) { return Int32.Parse(al.Number) == iRef && ((alarmTypes == AlarmTypes.Auxiliary) ? al is Auxiliary : al is AlarmZone); }) == false) {
						return i;
					}
				}

				return -1;
			}
			#endregion

			#region metodi

			/// <summary>
			/// AlarmsOmzNode overrides this. Zone labels include the camera mode, with "0" shown as
			/// disabled and any other value as enabled.
			/// </summary>
			internal virtual String GetDescriptionFromParams(Alarm alarm) {
				if (alarm is Auxiliary) {
					return Lang.genericText_auxiliaryDescFormat(alarm.Number);
				}
				return Lang.genericText_alarmZoneDescFormat(alarm.Number, (((AlarmZone)alarm).SurvCameraMode == "0" ? Lang.genericText_disabled : Lang.genericText_enabled));
			}

			/// <summary>
			/// Default names for auxiliary numbers. 5, 6 and 7 share the generic technical label,
			/// and unknown numbers give an empty string.
			/// </summary>
			internal String GetDefaultDescriptionFromNumber(int number) {
				switch (number) {
					case 1:
						return Lang.genericText_gazLeak;
					case 2:
						return Lang.genericText_freezer;
					case 3:
						return Lang.genericText_flood;
					case 4:
						return Lang.genericText_emergencyCall;
					case 5:
					case 6:
					case 7:
						return Lang.genericText_technicalGeneric;
					case 8:
						return Lang.genericText_fire;
					case 9:
						return Lang.genericText_telerescue;
					default:
						return String.Empty;
				}
			}

			/// <summary>
			/// Compares Number as strings, which matches numeric order for single-digit values.
			/// </summary>
			private static int CompareNum(Alarm x, Alarm y) {
				return x.Number.CompareTo(y.Number);
			}

			//nel parsing ordino le uscite come richiesto da WSM
			public String Parse() {
				// Both the ausiliari and zone sections appear whenever there is any alarm, even if
				// one kind is empty; with no alarms, only an empty allarmi element is written.
				// Every auxiliary is followed by an isallarm element fixed at 1.
				StringBuilder sb = new StringBuilder();

				sb.AppendLine("<allarmi>");

				List<Alarm> sortedAlarms = new List<Alarm>();

				foreach (Alarm alarm in _alarms) {
					sortedAlarms.Add(alarm);
				}

				sortedAlarms.Sort(CompareNum);

				if (sortedAlarms.Count > 0) {
					sb.AppendLine("<ausiliari>");
					foreach (Alarm alarm in sortedAlarms) {
						if (alarm is Auxiliary) {
							sb.AppendLine(String.Format("<ausiliario{0}>", alarm.Number) + alarm.Description + String.Format("</ausiliario{0}>", alarm.Number));
							sb.AppendLine(String.Format("<isallarm{0}>1</isallarm{0}>", alarm.Number));
						}
					}
					sb.AppendLine("</ausiliari>");

					sb.AppendLine("<zone>");
					foreach (Alarm alarm in sortedAlarms) {
						if (alarm is AlarmZone) {
							sb.AppendLine(String.Format("<zona{0}>", alarm.Number) + alarm.Description + String.Format("</zona{0}>", alarm.Number));
							sb.AppendLine(String.Format("<is_mon_zona{0}>", alarm.Number) + ((AlarmZone)alarm).SurvCameraMode + String.Format("</is_mon_zona{0}>", alarm.Number));
						}
					}
					sb.AppendLine("</zone>");
				}

				sb.Append("</allarmi>");

				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// Reads and writes like AlarmsNode; only the zone label changes, leaving out the camera
		/// mode.
		/// </summary>
		internal class AlarmsOmzNode : AlarmsNode {
			#region .ctors
			internal AlarmsOmzNode(XmlNode node) : base(node){
			}
			#endregion

			#region metodi

			internal override String GetDescriptionFromParams(Alarm alarm) {
				if (alarm is Auxiliary) {
					return Lang.genericText_auxiliaryDescFormat(alarm.Number);
				}
				return Lang.genericText_alarmZoneOmzDescFormat(alarm.Number);
			}

			#endregion
		}
		#endregion

		#region videocontrollo
		/// <summary>
		/// Each telecamera child is read for its address and image settings. The presence of
		/// openonluci or openserr only sets a flag to "1"; those addresses are not kept, and Parse
		/// regenerates them from the camera.
		/// </summary>
		internal class CamerasNode : INodeEntity {
			#region membri privati
			private readonly List<Camera> _cameras = new List<Camera>();
			#endregion

			#region .ctors
			internal CamerasNode(XmlNode node) {
				foreach (XmlNode child in node.ChildNodes) {
					Camera camera = new Camera(child.SelectSingleNode("descrizione").InnerText, child.SelectSingleNode("opentel").InnerText);
					camera.Brightness = child.SelectSingleNode("luminosita").InnerText;
					camera.Contrast = child.SelectSingleNode("contrasto").InnerText;
					camera.Color = child.SelectSingleNode("colore").InnerText;
					camera.Quality = child.SelectSingleNode("compressione").InnerText;
					if (child.SelectSingleNode("openonluci") != null) {
						camera.StaircaseLightPresence = "1";
					}
					if (child.SelectSingleNode("openserr") != null) {
						camera.OpenGate = "1";
					}
					_cameras.Add(camera);
				}
			}
			#endregion

			internal List<Camera> GetCameras {
				get {
					return _cameras;
				}
			}

			#region metodi interni
			/// <summary>
			/// A new camera is numbered one past the count and takes the lowest free address from
			/// GetCameraFreeNumber, or -1 when 0 to 95 are all used.
			/// </summary>
			internal void AddCamera() {
				this.GetCameras.Add(new Camera(Lang.description_camerasFormat(GetCameras.Count + 1), GetCameraFreeNumber()));
			}
			#endregion

			#region metodi privati
			/// <summary>
			/// Same scan as AnswerServiceNode.GetEntrancePanelFreeNumber, ignoring levels.
			/// </summary>
			int GetCameraFreeNumber() {
				for (int i = 0; i <= 95; i++) {
					int iRef = i;
					if (_cameras.Exists(delegate(Camera cm) { return Int32.Parse(cm.Address) == iRef; }) == false) {
						return i;
					}
				}

				return -1;
			}

			/// <summary>
			/// Both the numeric address and the level must match.
			/// </summary>
			internal bool CheckIfCameraAddressUsed(int address, String level) {
				return _cameras.Exists(delegate(Camera cm) { return Int32.Parse(cm.Address) == address && cm.Level == level; });
			}
			#endregion

			#region metodi
			/// <summary>
			/// opentel is written from GetAddress rather than the stored Address. The gate element
			/// and the on/off light elements are written only when their flags are "1".
			/// </summary>
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<videocontrollo>");
				foreach (Camera camera in _cameras) {
					sb.AppendLine(doubleSpace + String.Format("<telecamera{0}>", _cameras.IndexOf(camera) + 1));
					sb.AppendLine(tripleSpace + "<descrizione>" + camera.Description + "</descrizione>");
					sb.AppendLine(tripleSpace + "<luminosita>" + camera.Brightness + "</luminosita>");
					sb.AppendLine(tripleSpace + "<contrasto>" + camera.Contrast + "</contrasto>");
					sb.AppendLine(tripleSpace + "<colore>" + camera.Color + "</colore>");
					sb.AppendLine(tripleSpace + "<compressione>" + camera.Quality + "</compressione>");
					sb.AppendLine(tripleSpace + "<opentel>" + camera.GetAddress() + "</opentel>");
					if (camera.OpenGate == "1") {
						sb.AppendLine(tripleSpace + "<openserr>" + camera.GetOpenGateAddress() + "</openserr>");
					}
					if (camera.StaircaseLightPresence == "1") {
						sb.AppendLine(tripleSpace + "<openonluci>" + camera.GetStaircaseLightPresenceOnAddress() + "</openonluci>");
						sb.AppendLine(tripleSpace + "<openoffluci>" + camera.GetStaircaseLightPresenceOffAddress() + "</openoffluci>");
					}
					sb.AppendLine(doubleSpace + String.Format("</telecamera{0}>", _cameras.IndexOf(camera) + 1));
				}
				sb.Append(space + "</videocontrollo>");

				return sb.ToString();
			}
			#endregion
		}

		/// <summary>
		/// Pages of cameras; each url is stored as Address and written back under url.
		/// </summary>
		internal class CamerasOmzNode : INodeEntity {
			#region membri pubblici
			internal List<CameraInnerWebPage> Pages = new List<CameraInnerWebPage>();
			#endregion

			#region .ctors
			internal CamerasOmzNode(XmlNode node) {
				foreach (XmlNode webPage in node.ChildNodes) {
					CameraInnerWebPage currentWebPage = new CameraInnerWebPage(webPage.SelectSingleNode("desc").InnerText ?? String.Empty);
					Pages.Add(currentWebPage);
					foreach (XmlNode grandchild in webPage.ChildNodes) {
						if (grandchild.Name.Contains("camera")) {
							OmzCamera currentCamera = new OmzCamera(grandchild.SelectSingleNode("descrizione").InnerText);
							currentCamera.Address = grandchild.SelectSingleNode("url").InnerText;
							currentWebPage.AddCamera(currentCamera);
						}
					}
				}
			}
			#endregion

			#region metodi
			public String Parse() {
				StringBuilder sb = new StringBuilder();

				sb.AppendLine(space + "<videocontrollo>");
				foreach (CameraInnerWebPage innerWebPage in Pages) {
					sb.AppendLine(doubleSpace + String.Format("<pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
					if (innerWebPage.Description != String.Empty) {
						sb.AppendLine(tripleSpace + "<desc>" + innerWebPage.Description + "</desc>");
					}
					foreach (OmzCamera camera in innerWebPage.Items) {
						sb.AppendLine(tripleSpace + String.Format("<camera{0}>", innerWebPage.Items.IndexOf(camera) + 1));
						sb.AppendLine(tripleSpace + tripleSpace + "<descrizione>" + camera.Description + "</descrizione>");
						sb.AppendLine(tripleSpace + tripleSpace + "<url>" + camera.Address + "</url>");
						sb.AppendLine(tripleSpace + String.Format("</camera{0}>", innerWebPage.Items.IndexOf(camera) + 1));
					}
					sb.AppendLine(doubleSpace + String.Format("</pagina{0}>", Pages.IndexOf(innerWebPage) + 1));
				}
				sb.Append(space + "</videocontrollo>");

				return sb.ToString();
			}
			#endregion

			#region metodi interni
			internal void AddPage(String description) {
				this.Pages.Add(new CameraInnerWebPage(description));
			}

			internal void RemovePage(Int32 index) {
				this.Pages.RemoveAt(index);
			}

			/// <summary>
			/// Uses the same placeholder technique as ScenariosNode.MovePage.
			/// </summary>
			internal void MovePage(int newIndex, int oldIndex) {
				CameraInnerWebPage page = this.Pages[oldIndex];
				this.Pages[oldIndex] = null;

				if (oldIndex < newIndex) {
					this.Pages.Insert(newIndex + 1, page);
				}
				else if (oldIndex > newIndex) {
					this.Pages.Insert(newIndex, page);
				}

				this.Pages.Remove(null);
			}
			#endregion
		}
		#endregion
		#endregion

		#endregion

		#endregion

		#region interfacce

		/// <summary>
		/// Contract for every node: Parse returns the node's XML text, and an empty string tells
		/// SetupNode and WebPagesNode to leave the node out.
		/// </summary>
		internal interface INodeEntity {
			String Parse();
		}

		#endregion

		#region membri privati

		/// <summary>
		/// Being static, it is reachable from the nested node classes without an instance. Build
		/// sets it and SCSNode.Parse reads it; ResetProject does not clear it.
		/// </summary>
		private static XmlDocument _xmlDocument;
		/// <summary>
		/// Shared by the constructor, the ProjectName setter and Build, which uses it when it is
		/// not null or empty.
		/// </summary>
		private static String _projectName;

		#endregion

		#region singleton

		/// <summary>
		/// Created lazily under _lockObj by GetInstance and cleared by ResetProject.
		/// </summary>
		private static WSConfigProject _instance;

		#endregion
	}
}
