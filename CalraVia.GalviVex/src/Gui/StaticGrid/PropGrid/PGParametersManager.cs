using System.Collections.Generic;
using System.Drawing;
using CalraVia.GalviVex.Model;
using VisualHint.SmartPropertyGrid;

namespace CalraVia.GalviVex.Gui.StaticGrid.PropGrid
{
    /// <summary>
    /// The property grid of the parameters. Every category and parameter of the model gets a
    /// property id of its own, which stays the same however often the grid is drawn.
    /// </summary>
    internal class PGParametersManager : PropertyGrid
    {
        private readonly Dictionary<string, int> _categoryIds = new Dictionary<string, int>();
        private readonly Dictionary<string, int> _parameterIds = new Dictionary<string, int>();
        private readonly Dictionary<int, string> _pids = new Dictionary<int, string>();
        private int _nextId = 1;

        internal PGParametersManager(Entities model)
        {
            Model = model;
            IdList = new List<int>();
            PropList = new List<PropertyEnumerator>();
        }

        internal Entities Model { get; private set; }

        /// <summary>
        /// The ids of the parameters drawn.
        /// </summary>
        internal List<int> IdList { get; set; }

        /// <summary>
        /// The categories and parameters drawn.
        /// </summary>
        internal List<PropertyEnumerator> PropList { get; private set; }

        internal void AddPropertyCategoryMapping(string cid)
        {
            if (!_categoryIds.ContainsKey(cid))
            {
                _categoryIds[cid] = _nextId++;
            }
        }

        internal void AddPropertyParameterMapping(string pid)
        {
            if (!_parameterIds.ContainsKey(pid))
            {
                _pids[_nextId] = pid;
                _parameterIds[pid] = _nextId++;
            }
        }

        internal int GetIdPropertyFromCategory(string cid)
        {
            return _categoryIds[cid];
        }

        internal int GetIdPropertyFromParameter(string pid)
        {
            return _parameterIds[pid];
        }

        /// <summary>
        /// The parameter of a property id, null for a category's.
        /// </summary>
        internal string GetIdParameter(int id)
        {
            string pid;
            return _pids.TryGetValue(id, out pid) ? pid : null;
        }

        internal new void Clear()
        {
            base.Clear();
            PropList.Clear();
        }

        internal void EnsurePropertyVisible(int id)
        {
            PropertyEnumerator property = FindProperty(id);
            if (property != null)
            {
                EnsureVisible(property);
            }
        }

        /// <summary>
        /// A read-only parameter cannot be edited, as a disabled one.
        /// </summary>
        internal void ReadonlyPropertyByParameter(string pid, bool readOnly)
        {
            EnablePropertyByParameter(pid, !readOnly);
        }

        internal void EnablePropertyByParameter(string pid, bool enable)
        {
            PropertyEnumerator property = FindProperty(GetIdPropertyFromParameter(pid));
            if (property != null)
            {
                EnableProperty(property, enable);
            }
        }

        internal void SetPropertyFontBold(int id, bool bold)
        {
            PropertyEnumerator property = FindProperty(id);
            if (property != null)
            {
                property.Property.Font = bold ? new Font(Font, FontStyle.Bold) : null;
            }
        }
    }
}
