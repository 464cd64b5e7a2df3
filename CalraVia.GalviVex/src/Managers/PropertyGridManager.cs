/*
 * Wraps a PGParametersManager grid built once from the model, and redraws it for one node at a
 * time through Draw. Draw adds value images to list properties, applies the theme when styling is
 * on and selects the focused parameter. The grid's change and button events become this class's
 * own events. `_node` holds the node last drawn; the redraw after a change uses it. Exceptions
 * inside the grid handlers are passed to ErrorCollected and not rethrown, so the grid never sees
 * them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalraVia.GalviVex.Gui.StaticGrid.PropGrid;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.StaticGrid.Builder;
using CalraVia.GalviVex.Utility;
using VisualHint.SmartPropertyGrid;

namespace CalraVia.GalviVex.Managers
{
    /// <summary>
    /// Shows the parameters of a property-grid node, by category, and passes their changes on:
    /// an entered value (ParameterModified, after which the node is drawn again so that the rules'
    /// effects show), the button of an editor-scenario or a plugin parameter.
    /// </summary>
    internal class PropertyGridManager
    {
        internal event ParameterModifiedCallback ParameterModified;
        internal event ErrorCollectedCallback ErrorCollected;
        internal event EditorScenarioCallback EditorScenarioRequested;
        internal event PluginCallRequiredCallback PluginCallRequired;

        private readonly Entities _model;
        private readonly PGImagesContainer _images;
        private readonly bool _applyStyle;
        private readonly PGParametersManager _grid;
        private Node _node;

        internal PropertyGridManager(Entities model, PGImagesContainer images, bool showHelp, bool applyStyle)
        {
            // The grid's shown values are not kept here: whenever the grid raises
            // DisplayedValuesNeeded, they are filled in from `_model`.
            _model = model;
            _images = images;
            _applyStyle = applyStyle;
            _grid = new PGParametersManager(model) { CommentsVisibility = showHelp };
            PGParamsMgrBuilder.Build(_grid, model);
            _grid.DisplayedValuesNeeded += (sender, e) => PGParamsMgrBuilder.PopulateValue(_grid, e, _model);
            _grid.PropertyChanged += Grid_PropertyChanged;
            _grid.PropertyButtonClicked += Grid_PropertyButtonClicked;
        }

        internal Control GetControl()
        {
            return _grid;
        }

        internal void Draw(Node node, ModelEntity focus)
        {
            // Kept for Grid_PropertyChanged: ParameterModified carries it, and the queued redraw
            // rebuilds this node. Until Draw runs, changes are still reported, with a null node,
            // but nothing is redrawn.
            _node = node;
            PGParamsMgrBuilder.DrawGridBasedOnSelectedNodeId(_grid, _model, node);
            // Runs for every property in the grid; SetValueImages leaves alone any property
            // without a parameter id or without list images.
            foreach (PropertyEnumerator property in _grid.PropList)
            {
                SetValueImages(property);
            }
            if (_applyStyle && GalviVexUtility.ThemeParser != null)
            {
                GalviVexUtility.ThemeParser.ApplyTheme(_grid);
            }
            // Only a Parameter focus selects a property. With any other entity, or null, the
            // selection is left as it is.
            if (focus is Parameter)
            {
                SetFocusOnAPropertyOfPropertyGrid(focus.Pid);
            }
        }

        internal void SetVisibility(bool visible)
        {
            _grid.Visible = visible;
        }

        internal void SetCategoryText(string cid, string text)
        {
            // Two lookups: from the category id to the grid property id, then to the property. An
            // unknown id changes nothing.
            PropertyEnumerator category = _grid.FindProperty(_grid.GetIdPropertyFromCategory(cid));
            if (category != null)
            {
                category.Property.DisplayName = text;
            }
        }

        internal void SetFocusOnAPropertyOfPropertyGrid(string pid)
        {
            PropertyEnumerator property = _grid.FindProperty(_grid.GetIdPropertyFromParameter(pid));
            if (property != null)
            {
                _grid.SelectProperty(property);
                _grid.EnsureVisible(property);
            }
        }

        internal void AddCategoryMapping(string cid)
        {
            _grid.AddPropertyCategoryMapping(cid);
        }

        internal void AddParameterMapping(string pid)
        {
            _grid.AddPropertyParameterMapping(pid);
        }

        internal void StartWait()
        {
            _grid.UseWaitCursor = true;
        }

        internal void EndWait()
        {
            _grid.UseWaitCursor = false;
        }

        internal bool GetInvokeRequired()
        {
            return _grid.InvokeRequired;
        }

        internal void Dispose()
        {
            _grid.Dispose();
        }

        /// <summary>
        /// A list parameter with images shows the image of its value, the images in list order.
        /// </summary>
        private void SetValueImages(PropertyEnumerator property)
        {
            string pid = _grid.GetIdParameter(property.Property.Id);
            ListContent list = pid == null ? null : _model.GetParameter(pid).Content as ListContent;
            // If no list item has an image, the property is left alone. If at least one does,
            // every item gets a slot, so each image index matches the item's list position.
            if (list == null || list.List.All(item => item.Img == null))
            {
                return;
            }
            ImageList images = new ImageList();
            // An item with no image, or with an image `_images` cannot supply, gets a blank 16x16
            // bitmap. For items a(img), b(none), c(img), the images are a, blank, c at indices 0,
            // 1, 2.
            list.List.ForEach(item => images.Images.Add(_images.GetImage(item.Img) ?? new Bitmap(16, 16)));
            property.Property.Value.ImageList = images;
        }

        private Parameter GetParameter(PropertyEnumerator property)
        {
            string pid = _grid.GetIdParameter(property.Property.Id);
            return pid == null ? null : _model.GetParameter(pid);
        }

        private void Grid_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                Parameter parameter = GetParameter(e.PropertyEnum);
                if (parameter == null)
                {
                    return;
                }
                // The value passed on is the grid's display string, not a typed value.
                if (ParameterModified != null) ParameterModified(_node, parameter, e.PropertyEnum.Property.Value.DisplayString);
                // The redraw is queued with BeginInvoke, so it runs after this change handler
                // returns. Without a window handle, BeginInvoke would throw, so in that case the
                // redraw runs at once. It is skipped if the grid has been disposed before the
                // queued call runs.
                MethodInvoker redraw = delegate { if (_node != null && !_grid.IsDisposed) Draw(_node, parameter); };
                if (_grid.IsHandleCreated) _grid.BeginInvoke(redraw);
                else redraw();
            }
            catch (Exception ex)
            {
                if (ErrorCollected != null) ErrorCollected(this, ex);
            }
        }

        private void Grid_PropertyButtonClicked(object sender, PropertyButtonClickedEventArgs e)
        {
            try
            {
                Parameter parameter = GetParameter(e.PropertyEnum);
                string value, description;
                if (parameter == null)
                {
                    return;
                }
                if (parameter.Content.Type == ModelEntityType.EditorScenari)
                {
                    // Only the request is raised; the parameter's value is not changed here.
                    if (EditorScenarioRequested != null) EditorScenarioRequested(parameter);
                }
                else if (parameter.IsPlugin() && PluginCallRequired != null && PluginCallRequired(parameter, out value, out description))
                {
                    // The value is set only when a handler is attached and returns true. Setting
                    // PropertyChanged tells the grid its value changed.
                    parameter.Value = value;
                    e.PropertyChanged = true;
                }
            }
            catch (Exception ex)
            {
                if (ErrorCollected != null) ErrorCollected(this, ex);
            }
        }
    }
}
