// Stand-in for the validity manager module (CalraVia.BTValidityManagerWpf): the list of the faults the validation found.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalraVia.Core.Resources;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GUI.Template.v2;

namespace CalraVia.BTValidityManagerWpf
{
    public delegate void ValidityItemDoubleClickEventHandler(ValidityItem item);

    /// <summary>
    /// Shows the faults of the active configuration: the owners it names (-100 standing for every
    /// owner of a device: its components and its rules), of one device when a guid is given. Each
    /// fault shows its origin, the text that DictOwnerIdDescriptionKey gives for the owner.
    /// </summary>
    public class ValidityManager
    {
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "validityList", Tag = "validityManager/listView" };
        private readonly Dictionary<int, string> _ownerKeys;
        private TxtResourceManager _resourceManager;
        private ProjectValidityGroup _group = new ProjectValidityGroup();
        private List<int> _ownerIds = new List<int>();
        private Guid _guid = Guid.Empty;
        private List<string> _projectsWithErrors = new List<string>();

        public ValidityManager(TxtResourceManager resourceManager, BTThemeParser themeParser, Dictionary<int, string> ownerIdDescriptionKeys)
        {
            _resourceManager = resourceManager;
            _ownerKeys = ownerIdDescriptionKeys;
            _list.Columns.Add("", 160);
            _list.Columns.Add("", 220);
            _list.Columns.Add("", 400);
            _list.DoubleClick += delegate
            {
                if (_list.SelectedItems.Count == 1 && _list.SelectedItems[0].Tag is ValidityItem && VMValidityItemDoubleClick != null)
                    VMValidityItemDoubleClick((ValidityItem)_list.SelectedItems[0].Tag);
            };
            ChangeLanguage(null, resourceManager);
            if (themeParser != null) themeParser.ApplyTheme(_list);
        }

        public event ValidityItemDoubleClickEventHandler VMValidityItemDoubleClick;

        /// <summary>The view, for the main window.</summary>
        public Control ValidityManagerGUI
        {
            get { return _list; }
        }

        public void SetActiveConfiguration(List<int> ownerIds)
        {
            SetActiveConfiguration(ownerIds, Guid.Empty, new List<string>());
        }

        public void SetActiveConfiguration(List<int> ownerIds, Guid guid)
        {
            SetActiveConfiguration(ownerIds, guid, new List<string>());
        }

        public void SetActiveConfiguration(List<int> ownerIds, Guid guid, List<string> projectsWithErrors)
        {
            _ownerIds = ownerIds;
            _guid = guid;
            _projectsWithErrors = projectsWithErrors;
            Refresh();
        }

        public void SetProjectNameWithErrors(List<string> projectsWithErrors)
        {
            _projectsWithErrors = projectsWithErrors;
            Refresh();
        }

        public void ProjectValidated(ProjectValidityGroup group)
        {
            _group = group;
            Refresh();
        }

        public void ChangeLanguage(string language, TxtResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            _list.Columns[0].Text = Text("validityManager.origin", "Origin");
            _list.Columns[1].Text = Text("validityManager.path", "Where");
            _list.Columns[2].Text = Text("validityManager.description", "Fault");
            Refresh();
        }

        private void Refresh()
        {
            _list.Items.Clear();
            if (_projectsWithErrors != null && _projectsWithErrors.Count > 0)
            {
                _list.Items.Add(new ListViewItem(new[] { Text("validityManager.projectsWithErrors", "Projects with errors"), "", string.Join(", ", _projectsWithErrors) }));
            }
            bool deviceOwners = _ownerIds.Contains(ProjectValidityGroup.DeviceOwnerId);
            foreach (ProjectValidity validity in _group.ProjectValidities)
            {
                bool plantOwner = validity.OwnerId <= ProjectValidityGroup.PlantOwnerId && validity.OwnerId >= ProjectValidityGroup.MultiProjectOwnerId;
                if (!(_ownerIds.Contains(validity.OwnerId) || (deviceOwners && !plantOwner)) || (_guid != Guid.Empty && validity.Guids.Count > 0 && !validity.Guids.Contains(_guid)))
                {
                    continue;
                }
                string key;
                string origin = _ownerKeys != null && _ownerKeys.TryGetValue(validity.OwnerId, out key) ? Text(key, key) : validity.OwnerId.ToString();
                foreach (ValidityItem item in validity.ValidityItems)
                {
                    _list.Items.Add(new ListViewItem(new[] { origin, item.AbsolutePath, item.ItemValidityDescription }) { Tag = item });
                }
            }
        }

        private string Text(string key, string fallback)
        {
            string text = _resourceManager == null ? null : _resourceManager.GetString(key);
            return string.IsNullOrEmpty(text) ? fallback : text;
        }
    }
}
