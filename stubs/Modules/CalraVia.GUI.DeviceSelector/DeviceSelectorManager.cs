// Stand-in for the device selector module (CalraVia.GUI.DeviceSelector): the catalogue of device types to add to the plant.
using System;
using System.Windows.Forms;
using System.Xml;
using calravia.GUIMaster.Common;
using CalraVia.Core.Resources;
using CalraVia.GUI.Template.v2;

namespace CalraVia.GUI.DeviceSelector
{
    /// <summary>
    /// Lists the device types of the plant manager XML (<c>&lt;device type="" code="" name=""/&gt;</c>);
    /// a double-click offers one to the plant, a drag carries it onto the plant.
    /// </summary>
    public class DeviceSelectorManager
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, Name = "deviceSelector" };
        private readonly GroupBox _box = new GroupBox { Dock = DockStyle.Fill, Tag = "deviceSelector/groupBox" };

        public DeviceSelectorManager(TxtResourceManager resourceManager, string plantManagerXml, BTThemeParser themeParser)
        {
            XmlDocument catalogue = new XmlDocument();
            catalogue.Load(plantManagerXml);
            foreach (XmlElement device in catalogue.DocumentElement.SelectNodes("device"))
            {
                _list.Items.Add(new DeviceInfo { DeviceType = device.GetAttribute("type"), Code = device.GetAttribute("code"), Name = device.GetAttribute("name") });
            }
            _box.Controls.Add(_list);
            _list.DoubleClick += delegate { if (_list.SelectedItem != null && OnDeviceDoubleClick != null) OnDeviceDoubleClick(this, _list.SelectedItem); };
            _list.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && _list.SelectedItem != null) _list.DoDragDrop(_list.SelectedItem, DragDropEffects.Copy);
            };
            ChangeLanguage(null, resourceManager);
            if (themeParser != null) themeParser.ApplyTheme(_box);
        }

        public event EventHandler<object> OnDeviceDoubleClick;

        /// <summary>The view, for the main window.</summary>
        public Control DeviceSelectorGUI
        {
            get { return _box; }
        }

        public void ChangeLanguage(string language, TxtResourceManager resourceManager)
        {
            string text = resourceManager == null ? null : resourceManager.GetString("deviceSelector.title");
            _box.Text = string.IsNullOrEmpty(text) ? "Devices" : text;
        }
    }
}
