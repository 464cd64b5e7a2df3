using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using CalraVia.GUIDirector;
using CalraVia.GUIDirector.DataFlow;
using CalraVia.SDC;
using CalraVia.SdcComponent.Interfaces;
using calravia.GUIMaster.Common;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.GUI.PlantManager.Model;
using Xunit;
using StubDevice = CalraVia.Stubs.Device.Device;

namespace CalraVia.Tests.GUIDirector
{
    /// <summary>
    /// Program B started once per test run as its Main starts it (GUIDirector.xml beside the
    /// program, multi-configurator mode), on its own UI thread, which keeps running its message
    /// loop: the splash hands over to the director, which shows the plant window. Tests run their
    /// steps on that thread and answer the modal dialogs a step opens as a user would.
    /// Both programs share the static managers of calravia.WSConfig.Common.StaticManagers (the
    /// folders' brand and name, the log, the check mode): the program's own values are in force
    /// during its start and its steps only, and what was there before is put back after each;
    /// the "ProgramB" collection runs alone, so no other test sees them meanwhile.
    /// </summary>
    public sealed class ProgramB : UiProgram
    {
        private static readonly Lazy<ProgramB> _instance = new Lazy<ProgramB>(() => new ProgramB());
        private static readonly FieldInfo LogFile = typeof(LogManager).GetField("_logFile", Private);
        private readonly object[] _state;

        public static ProgramB Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>The device's folder (CALRAVIA_DEVICE_DIR): an Ethernet web server when the program starts.</summary>
        public string DeviceFolder { get; private set; }

        /// <summary>What the main window showed as it appeared: its title and the plant's devices.</summary>
        public string Shown { get; private set; }

        /// <summary>The main window (GUIMaster's).</summary>
        public Form Window { get; private set; }

        protected override Control Target
        {
            get { return Window; }
        }

        private ProgramB()
        {
            DeviceFolder = Path.Combine(Path.GetTempPath(), "programB-device");
            EmptyFolder(DeviceFolder);
            System.IO.File.WriteAllText(Path.Combine(DeviceFolder, "device.xml"), "<device link='ETH'><id>42</id><code>WS3</code><mac>00:11:22:33:44:55</mac>" +
                "<ip>127.0.0.1</ip><hwVersion>1.0</hwVersion><fwVersion>3.0.0</fwVersion><account user='down' pwd='down-pwd'/><account user='up' pwd='up-pwd'/></device>");
            Environment.SetEnvironmentVariable(StubDevice.Setting, DeviceFolder);
            object[] before = Capture();
            try
            {
                StartOnUiThread(() => typeof(ModuleCreator).Assembly.GetType("CalraVia.GUIDirector.SplashForm").GetMethod("Main", Private).Invoke(null, new object[] { new string[0] }), delegate
                {
                    object master = Creator == null ? null : Field<object>("_guiMasterModule");
                    Form window = master == null ? null : (Form)master.GetType().GetMethod("GetGuiMasterForm").Invoke(master, null);
                    if (window == null || !window.Visible)
                    {
                        return false;
                    }
                    Window = window;
                    Shown = window.Text + ", devices: " + Devices.Count;
                    return true;
                }, "Program B did not reach its plant window");
            }
            finally
            {
                _state = Capture();
                Restore(before);
            }
        }

        internal ModuleCreator Creator
        {
            get { return (ModuleCreator)typeof(ModuleCreator).GetField("_instance", Private).GetValue(null); }
        }

        /// <summary>A module or state the director holds (its private field).</summary>
        public T Field<T>(string name)
        {
            return (T)typeof(ModuleCreator).GetField(name, Private).GetValue(Creator);
        }

        /// <summary>A control of the main window, by name.</summary>
        public T Control<T>(string name) where T : Control
        {
            return Run(() => Window.Controls.Find(name, true).OfType<T>().First());
        }

        /// <summary>Chooses a command of the main window's menu.</summary>
        public List<string> Click(string command, params Action<Form>[] answers)
        {
            return Run(() => Command(Window.MainMenuStrip.Items, command).PerformClick(), answers);
        }

        private static ToolStripMenuItem Command(ToolStripItemCollection items, string name)
        {
            return items.OfType<ToolStripMenuItem>().Select(item => item.Name == name ? item : Command(item.DropDownItems, name)).FirstOrDefault(item => item != null);
        }

        /// <summary>Calls one of the director's handlers (a module's event reaching it).</summary>
        public List<string> Raise(string handler, object sender, object param, params Action<Form>[] answers)
        {
            return Run(() => Invoke(handler, sender, param), answers);
        }

        /// <summary>The plant's devices, as its grid shows them.</summary>
        public List<Device> Devices
        {
            get { return Run(() => Control<DataGridView>("plantGrid").Rows.Cast<DataGridViewRow>().Select(row => (Device)row.DataBoundItem).ToList()); }
        }

        /// <summary>A new, empty plant (as at the start: nothing asked).</summary>
        public void NewPlant()
        {
            Run(() => Invoke("NewPlant", true));
        }

        /// <summary>Adds a device of the type as a double-click on the device selector does; returns it.</summary>
        public Device AddDevice(string deviceType)
        {
            Raise("_deviceSelectorManager_OnDeviceDoubleClick", this, new DeviceInfo { DeviceType = deviceType });
            return Devices.Last();
        }

        /// <summary>Selects the plant's devices at the rows.</summary>
        public void Select(params int[] rows)
        {
            Run(delegate
            {
                DataGridView grid = Control<DataGridView>("plantGrid");
                grid.ClearSelection();
                Array.ForEach(rows, row => grid.Rows[row].Selected = true);
            });
        }

        /// <summary>
        /// Configures the plant's device as ConfigureDevice does, as far as it runs without WPF: the
        /// device becomes current and its SDC is built, with its components holding the project;
        /// the SDC's view (InitComponents, WPF) is left out.
        /// </summary>
        public void Configure(int row)
        {
            Guid guid = Devices[row].Guid;
            Run(delegate
            {
                DeviceAttributes attributes = (DeviceAttributes)Invoke("SetEnvironment", guid);
                Invoke("CreateSdcModule", attributes.DeviceFolder, attributes.SdcXmlFileName);
                Invoke("AssignSdcEvents");
                SDCManager sdc = Field<SDCManager>("_sdcModule");
                sdc.CreateComponents();
                sdc.SetProjectXml(PlantDataFlowHelper.GetInstance().CurrentDeviceDataFlowHelper.GetProjectXml(), SetProjectXmlAction.Init);
            });
        }

        /// <summary>As SdcClosed, but SDCManager.Dispose (which loads the WPF view's type) left out.</summary>
        public void CloseDevice()
        {
            Run(delegate
            {
                Invoke("UpdateDeviceProjectName");
                Invoke("ResetEnvironment");
                Invoke("UnassignSdcEvents");
                Field<SDCManager>("_sdcModule").Components.ForEach(component => component.Dispose());
                typeof(ModuleCreator).GetField("_sdcModule", Private).SetValue(Creator, null);
                Invoke("ShowPlantManager");
            });
        }

        /// <summary>Edits a device's value (the property's column) in the plant's grid.</summary>
        public void Edit(int row, string property, object value)
        {
            Run(() => Control<DataGridView>("plantGrid").Rows[row].Cells[property].Value = value);
        }

        protected override object EnterStep()
        {
            object[] state = Capture();
            Restore(_state);
            return state;
        }

        protected override void LeaveStep(object replaced)
        {
            Restore((object[])replaced);
        }

        internal object Invoke(string handler, params object[] args)
        {
            return typeof(ModuleCreator).GetMethods(Private).Single(m => m.Name == handler && m.GetParameters().Length == args.Length).Invoke(Creator, args);
        }

        private static object[] Capture()
        {
            return new object[]
            {
                AppFolderManager.Brand, AppFolderManager.SwFriendlyNameWithVersion, LogManager.GetLogLevel(), LogFile.GetValue(null),
                GlobalProperties.GetCheckMode(), GlobalProperties.BtESUlog
            };
        }

        private static void Restore(object[] state)
        {
            AppFolderManager.Brand = (string)state[0];
            AppFolderManager.SwFriendlyNameWithVersion = (string)state[1];
            LogManager.SetLogLevel((int)state[2]);
            LogFile.SetValue(null, state[3]);
            GlobalProperties.SetCheckMode((CheckModes)state[4]);
            GlobalProperties.BtESUlog = (int)state[5];
        }
    }

    [CollectionDefinition("ProgramB", DisableParallelization = true)]
    public class ProgramBCollection
    {
    }
}
