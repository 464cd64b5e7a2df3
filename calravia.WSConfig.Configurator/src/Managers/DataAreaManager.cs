/*
 * Places view controls into the cells of one TableLayoutPanel. Each Draw method stores its control
 * and its target column, row and row span in fields, then runs the matching Internal method on the
 * panel's thread through Invoke, which reads those fields back. Drawing a grid first removes every
 * control from the panel, while item and page managers are added next to whatever is already
 * there, so managers meant to appear with a grid have to be drawn after it. Placement errors are
 * logged and shown rather than thrown.
 */
using System.Windows.Forms;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Configurator.StaticManagers;

namespace calravia.WSConfig.Configurator.Managers
{
    /// <summary>
    /// Singleton whose creation is guarded by _lockObj. Its one instance keeps the panel it was
    /// created with.
    /// </summary>
    internal class DataAreaManager
    {
        #region Singleton

        private static DataAreaManager _instance;
        private static readonly object _lockObj = new object();

        #endregion Singleton

        #region Private Members

        private readonly TableLayoutPanel _layoutPanel;

        private IBTView _grid;
        private int _columnGrid;
        private int _rowGrid;
        private int _rowSpanGrid;

        private BTItemManager _itemManager;
        private int _columnItemManager;
        private int _rowItemManager;
        private int _rowSpanItemManager;

        private BTPageManager _pageManager;
        private int _columnPageManager;
        private int _rowPageManager;
        private int _rowSpanPageManager;

        #endregion Private Members

        #region Constructors

        private DataAreaManager(TableLayoutPanel layoutPanel)
        {
            _layoutPanel = layoutPanel;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// A panel is required only on the first call, where null throws BTException with the
        /// internalError code. Later calls return the existing instance, whatever panel they pass.
        /// </summary>
        internal static DataAreaManager GetInstance(TableLayoutPanel layoutPanel)
        {
            lock (_lockObj)
            {
                if (_instance == null)
                {
                    if (layoutPanel == null)
                        throw new BTException((int)ErrorCodes.internalError);
                    return _instance = new DataAreaManager(layoutPanel);
                }
                return _instance;
            }
        }

        internal static void ReleaseInstance()
        {
            _instance = null;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Removes every control from the panel. Only the grid path calls this.
        /// </summary>
        private void ClearPropertyArea()
        {
            _layoutPanel.Controls.Clear();
        }

#region Grid

        /// <summary>
        /// Invoke blocks until DrawGridInternal has run on the panel's thread, so the stored fields
        /// are used before this method returns.
        /// </summary>
        internal void DrawGrid(IBTView grid, int column, int row, int rowSpan)
        {
            _grid = grid;
            _columnGrid = column;
            _rowGrid = row;
            _rowSpanGrid = rowSpan;
            var call = new SafeUpdateTreeview(DrawGridInternal);
            _layoutPanel.Invoke(call);
        }

        /// <summary>
        /// Replaces the panel's whole content with the grid. For example, column 1, row 0 and
        /// rowSpan 2 place it in column 1 across rows 0 and 1.
        /// </summary>
        private void DrawGridInternal()
        {
            try
            {
                ClearPropertyArea();
                _layoutPanel.SuspendLayout();
                _layoutPanel.Controls.Add(_grid as Control, _columnGrid, _rowGrid);
                _layoutPanel.SetRowSpan(_grid as Control, _rowSpanGrid);
                _layoutPanel.ResumeLayout();
            }
            catch (System.Exception ex)
            {
                ExceptionManager.Manage(ex, "[DataAreaManager][DrawGridInternal]");
            }
        }

#endregion Grid

#region ItemManager

        /// <summary>
        /// Unlike the grid, the item manager is added without clearing the panel.
        /// </summary>
        internal void DrawItemManager(BTItemManager itemManager, int column, int row, int rowSpan)
        {
            _itemManager = itemManager;
            _columnItemManager = column;
            _rowItemManager = row;
            _rowSpanItemManager = rowSpan;
            var call = new SafeUpdateTreeview(DrawItemManagerInternal);
            _layoutPanel.Invoke(call);
        }

        private void DrawItemManagerInternal()
        {
            try
            {
                _layoutPanel.SuspendLayout();
                _layoutPanel.Controls.Add(_itemManager, _columnItemManager, _rowItemManager);
                _layoutPanel.SetRowSpan(_itemManager, _rowSpanItemManager);
                _layoutPanel.ResumeLayout();
            }
            catch (System.Exception ex)
            {
                ExceptionManager.Manage(ex, "[DataAreaManager][DrawItemManagerInternal]");
            }
        }

        #endregion ItemManager

#region PageManager

        /// <summary>
        /// Added without clearing the panel, using the same blocking Invoke as the other Draw
        /// methods.
        /// </summary>
        internal void DrawPageManager(BTPageManager pageManager, int column, int row, int rowSpan)
        {
            _pageManager = pageManager;
            _columnPageManager = column;
            _rowPageManager = row;
            _rowSpanPageManager = rowSpan;
            var call = new SafeUpdateTreeview(DrawPageManagerInternal);
            _layoutPanel.Invoke(call);
        }

        private void DrawPageManagerInternal()
        {
            try
            {
                _layoutPanel.SuspendLayout();
                _layoutPanel.Controls.Add(_pageManager, _columnPageManager, _rowPageManager);
                _layoutPanel.SetRowSpan(_pageManager, _rowSpanPageManager);
                _layoutPanel.ResumeLayout();
            }
            catch (System.Exception ex)
            {
                ExceptionManager.Manage(ex, "[DataAreaManager][DrawPageManagerInternal]");
            }
        }

#endregion PageManager

        #endregion Private methods
    }
}
