// Stand-in for the plant manager module (CalraVia.GUI.PlantManager): the plant's devices in a grid, the catalogue of device types.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using calravia.GUIMaster.Common;
using CalraVia.Core.Resources;
using CalraVia.GUI.PlantManager.GUI;
using CalraVia.GUI.PlantManager.Model;
using CalraVia.GUI.Template.v2;

namespace CalraVia.GUI.PlantManager
{
    public delegate void ProjectNameChangedEventHandler(object sender, Guid guid, string projectName);

    /// <summary>
    /// The plant's devices. The catalogue is the plant manager XML:
    /// <c>&lt;plantManager&gt;&lt;device type="" code="" name=""/&gt;...&lt;/plantManager&gt;</c>
    /// (type: the application's device type; code: the code the device answers with).
    /// </summary>
    public class PlantManagerManager
    {
        private static PlantManagerManager _instance;
        private readonly BindingList<Device> _devices = new BindingList<Device>();
        private readonly List<XmlElement> _catalogue = new List<XmlElement>();
        private TxtResourceManager _resourceManager;

        private PlantManagerManager(TxtResourceManager resourceManager, string plantManagerXml, BTThemeParser themeParser)
        {
            _resourceManager = resourceManager;
            XmlDocument catalogue = new XmlDocument();
            catalogue.Load(plantManagerXml);
            _catalogue.AddRange(catalogue.DocumentElement.SelectNodes("device").Cast<XmlElement>());
            _BTPlantManagerGUI = new BTPlantManagerGUI(_devices);
            _BTPlantManagerGUI.SelectionChanged += delegate
            {
                int count = _BTPlantManagerGUI.SelectedDevices.Length;
                if (OnDeviceSelectionChanged != null) OnDeviceSelectionChanged(this, count == 0 ? DeviceSelectionMode.None : count == 1 ? DeviceSelectionMode.Single : DeviceSelectionMode.Multiple);
            };
            _BTPlantManagerGUI.DeviceEdited += delegate(Device device, string property)
            {
                if (property == "ProjectName" && OnProjectNameChanged != null) OnProjectNameChanged(this, device.Guid, device.ProjectName);
                else if (OnDevicePropertyChanged != null) OnDevicePropertyChanged(this, device);
            };
            _BTPlantManagerGUI.ConfigureClicked += delegate(Device device) { if (OnConfigureDeviceButtonClicked != null) OnConfigureDeviceButtonClicked(this, device.Guid); };
            _BTPlantManagerGUI.Dropped += delegate(DeviceInfo info)
            {
                Device device = AddDeviceFromDeviceInfo(info, true);
                if (device != null && OnDeviceDrop != null) OnDeviceDrop(this, device);
            };
            _BTPlantManagerGUI.Grid.DataBindingComplete += delegate { ChangeLanguage(null, _resourceManager); };
            ChangeLanguage(null, resourceManager);
            if (themeParser != null) themeParser.ApplyTheme(_BTPlantManagerGUI);
        }

        public event ProjectNameChangedEventHandler OnProjectNameChanged;
        public event EventHandler<object> OnDeviceDrop;
        public event EventHandler<DeviceSelectionMode> OnDeviceSelectionChanged;
        public event EventHandler<object> OnDevicePropertyChanged;
        public event EventHandler<Guid> OnConfigureDeviceButtonClicked;

        /// <summary>The view, for the main window.</summary>
        public BTPlantManagerGUI _BTPlantManagerGUI { get; private set; }

        public static PlantManagerManager GetInstance(TxtResourceManager resourceManager, string plantManagerXml, BTThemeParser themeParser)
        {
            return _instance ?? (_instance = new PlantManagerManager(resourceManager, plantManagerXml, themeParser));
        }

        public static void ReleaseInstance()
        {
            _instance = null;
        }

        public void ChangeLanguage(string language, TxtResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            foreach (DataGridViewColumn column in _BTPlantManagerGUI.Grid.Columns)
            {
                column.HeaderText = Text("plantManager." + column.DataPropertyName, column.DataPropertyName);
                column.Visible = column.DataPropertyName != "Guid";
                column.ReadOnly = column.DataPropertyName == "DeviceType" || column.DataPropertyName == "HasErrors";
            }
            _BTPlantManagerGUI.ConfigureButton.Text = Text("plantManager.configure", "Configure");
        }

        public void SetItemsSource(IEnumerable<Device> devices)
        {
            _devices.RaiseListChangedEvents = false;
            _devices.Clear();
            foreach (Device device in devices)
            {
                _devices.Add(device);
            }
            _devices.RaiseListChangedEvents = true;
            _devices.ResetBindings();
        }

        public Device GetDevice(Guid guid)
        {
            return _devices.FirstOrDefault(device => device.Guid == guid);
        }

        /// <summary>A new device of the catalogue's type; false (told to the user with showError) for a type it lacks.</summary>
        public bool GetBaseDevice(string deviceType, out Device device, bool showError)
        {
            XmlElement entry = _catalogue.FirstOrDefault(e => e.GetAttribute("type") == deviceType);
            device = entry == null ? null : new Device(Guid.NewGuid()) { DeviceType = deviceType, ProjectName = entry.GetAttribute("name") };
            if (device == null && showError)
            {
                MessageBox.Show(string.Format(Text("plantManager.unknownDeviceType", "Unknown device type: {0}"), deviceType));
            }
            return device != null;
        }

        /// <summary>A new device for what the selector offers or the search found, matched by type or code.</summary>
        public Device AddDeviceFromDeviceInfo(DeviceInfo info, bool showError)
        {
            XmlElement entry = _catalogue.FirstOrDefault(e => e.GetAttribute("type") == info.DeviceType || (!string.IsNullOrEmpty(info.Code) && e.GetAttribute("code") == info.Code));
            Device device;
            if (!GetBaseDevice(entry == null ? info.DeviceType ?? info.Code : entry.GetAttribute("type"), out device, showError))
            {
                return null;
            }
            device.MacAddress = info.MacAddress;
            device.IPAddress = info.IPAddress;
            return device;
        }

        public void AddDevice(Device device)
        {
            _devices.Add(device);
        }

        public void RemoveDevice(Guid guid)
        {
            Device device = GetDevice(guid);
            if (device != null) _devices.Remove(device);
        }

        public List<Guid> GetSelectedDeviceGuids()
        {
            return _BTPlantManagerGUI.SelectedDevices.Select(device => device.Guid).ToList();
        }

        public List<Device> GetSelectedDevices()
        {
            return _BTPlantManagerGUI.SelectedDevices.ToList();
        }

        /// <summary>The selected device when exactly one is; Guid.Empty otherwise.</summary>
        public Guid GetSelectedDeviceGuid()
        {
            List<Guid> guids = GetSelectedDeviceGuids();
            return guids.Count == 1 ? guids[0] : Guid.Empty;
        }

        public void SetProjectName(Guid guid, string projectName)
        {
            UpdateDeviceProjectName(guid, projectName);
        }

        public void UpdateDeviceProjectName(Guid guid, string projectName)
        {
            Update(guid, device => device.ProjectName = projectName);
        }

        public void SetDeviceValidity(Guid guid, bool hasErrors)
        {
            Update(guid, device => device.HasErrors = hasErrors);
        }

        public void Dispose()
        {
            _BTPlantManagerGUI.Dispose();
        }

        private void Update(Guid guid, Action<Device> change)
        {
            Device device = GetDevice(guid);
            if (device != null)
            {
                change(device);
                _devices.ResetItem(_devices.IndexOf(device));
            }
        }

        private string Text(string key, string fallback)
        {
            string text = _resourceManager == null ? null : _resourceManager.GetString(key);
            return string.IsNullOrEmpty(text) ? fallback : text;
        }
    }
}
