// Stand-in for the plant manager module (CalraVia.GUI.PlantManager): its view, a grid of the plant's devices.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CalraVia.GUI.PlantManager.Model;

namespace CalraVia.GUI.PlantManager.GUI
{
    /// <summary>How many devices are selected in the plant.</summary>
    public enum DeviceSelectionMode
    {
        None,
        Single,
        Multiple
    }

    /// <summary>
    /// The devices, one editable row each; a device of the device selector can be dropped on it,
    /// and a double-click on a row (or Configure) opens the device.
    /// </summary>
    public class BTPlantManagerGUI : UserControl
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, Name = "plantGrid" };
        private readonly Button _configure = new Button { Dock = DockStyle.Bottom, Name = "configureButton" };

        internal BTPlantManagerGUI(BindingList<Device> devices)
        {
            Dock = DockStyle.Fill;
            AllowDrop = true;
            _grid.AllowDrop = true;
            _grid.DataSource = devices;
            Controls.Add(_grid);
            Controls.Add(_configure);
            _grid.SelectionChanged += delegate { if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); };
            _grid.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && DeviceEdited != null) DeviceEdited(SelectedDeviceAt(e.RowIndex), _grid.Columns[e.ColumnIndex].DataPropertyName);
            };
            _grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) Configure(SelectedDeviceAt(e.RowIndex)); };
            _configure.Click += delegate { if (SelectedDevices.Length == 1) Configure(SelectedDevices[0]); };
            _grid.DragEnter += delegate(object sender, DragEventArgs e) { e.Effect = e.Data.GetDataPresent(typeof(calravia.GUIMaster.Common.DeviceInfo)) ? DragDropEffects.Copy : DragDropEffects.None; };
            _grid.DragDrop += delegate(object sender, DragEventArgs e) { if (Dropped != null) Dropped((calravia.GUIMaster.Common.DeviceInfo)e.Data.GetData(typeof(calravia.GUIMaster.Common.DeviceInfo))); };
        }

        internal event EventHandler SelectionChanged;
        internal event Action<Device, string> DeviceEdited;
        internal event Action<Device> ConfigureClicked;
        internal event Action<calravia.GUIMaster.Common.DeviceInfo> Dropped;

        internal DataGridView Grid
        {
            get { return _grid; }
        }

        internal Button ConfigureButton
        {
            get { return _configure; }
        }

        internal Device[] SelectedDevices
        {
            get { return _grid.SelectedRows.Cast<DataGridViewRow>().OrderBy(row => row.Index).Select(row => (Device)row.DataBoundItem).ToArray(); }
        }

        private Device SelectedDeviceAt(int row)
        {
            return (Device)_grid.Rows[row].DataBoundItem;
        }

        private void Configure(Device device)
        {
            if (ConfigureClicked != null) ConfigureClicked(device);
        }
    }
}
