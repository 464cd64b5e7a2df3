// Stand-in for the UPnP searcher module (CalraVia.GUI.UPNPSearcher): the devices that answer on the network.
using System;
using System.Linq;
using System.Windows.Forms;
using calravia.GUIMaster.Common;
using CalraVia.Core.Resources;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GUI.Template.v2;
using CalraVia.Stubs.Device;

namespace CalraVia.GUI.UPNPSearcher
{
    public delegate void ValidationCompletedEventHandler(ProjectValidity projectValidity);

    /// <summary>
    /// Searches the network for devices: the device (CalraVia.Stubs.Device) answers when it is
    /// connected by Ethernet. A double-click offers a found device to the plant.
    /// </summary>
    public class UPNPSearcherManager
    {
        private static UPNPSearcherManager _instance;

        private UPNPSearcherManager(TxtResourceManager resourceManager, BTThemeParser themeParser)
        {
            UPNPSearcherUserControlGUI = new UPNPSearcherUserControl(this);
            ChangeLanguage(null, resourceManager);
            if (themeParser != null) themeParser.ApplyTheme(UPNPSearcherUserControlGUI);
        }

        public event ValidationCompletedEventHandler ValidationCompleted;
        public event EventHandler<object> OnDeviceDoubleClick;

        public UPNPSearcherUserControl UPNPSearcherUserControlGUI { get; private set; }

        public static UPNPSearcherManager GetInstance(TxtResourceManager resourceManager, BTThemeParser themeParser)
        {
            return _instance ?? (_instance = new UPNPSearcherManager(resourceManager, themeParser));
        }

        public static void ReleaseInstance()
        {
            _instance = null;
        }

        /// <summary>Lists the devices that answer, then validates what was found.</summary>
        public void NetworkSearch()
        {
            ListBox found = UPNPSearcherUserControlGUI.Found;
            found.Items.Clear();
            Device device = Device.Find();
            if (device != null && device.Link == "ETH")
            {
                found.Items.Add(new DeviceInfo { Code = device["code"], Name = device["code"], MacAddress = device["mac"], IPAddress = device["ip"] });
            }
            UPNPSearcherUserControlGUI.Validate();
        }

        public void ChangeLanguage(string language, TxtResourceManager resourceManager)
        {
            string text = resourceManager == null ? null : resourceManager.GetString("upnpSearcher.title");
            UPNPSearcherUserControlGUI.Text = string.IsNullOrEmpty(text) ? "Network" : text;
        }

        internal void DoubleClicked(DeviceInfo info)
        {
            if (OnDeviceDoubleClick != null) OnDeviceDoubleClick(this, info);
        }

        internal void Validated(ProjectValidity validity)
        {
            if (ValidationCompleted != null) ValidationCompleted(validity);
        }
    }

    /// <summary>The found devices; Validate reports two devices that answer at one IP address.</summary>
    public class UPNPSearcherUserControl : GroupBox
    {
        private readonly UPNPSearcherManager _manager;

        internal UPNPSearcherUserControl(UPNPSearcherManager manager)
        {
            _manager = manager;
            Dock = DockStyle.Fill;
            Tag = "upnpSearcher/groupBox";
            Found = new ListBox { Dock = DockStyle.Fill, Name = "foundDevices" };
            Controls.Add(Found);
            Found.DoubleClick += delegate { if (Found.SelectedItem != null) _manager.DoubleClicked((DeviceInfo)Found.SelectedItem); };
        }

        internal ListBox Found { get; private set; }

        public void Validate()
        {
            ProjectValidity validity = new ProjectValidity(ProjectValidityGroup.NetworkOwnerId);
            foreach (IGrouping<string, DeviceInfo> address in Found.Items.Cast<DeviceInfo>().GroupBy(info => info.IPAddress).Where(g => g.Count() > 1))
            {
                validity.ValidityItems.Add(new ValidityItem(address.Key, "Several devices answer at " + address.Key));
            }
            _manager.Validated(validity);
        }
    }
}
