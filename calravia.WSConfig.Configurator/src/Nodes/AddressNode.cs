/*
 * Shows and edits the project's single address value in a property grid. AddressNode, a tree node,
 * builds an AddressPropertyGrid over the project's PiAddress object, draws it in the display area
 * and hands validity checks to it. The grid has one masked text row. An edit that differs from the
 * last value seen is written back to the project and reported as a modification. If the row was
 * flagged in error and the grid still has focus, the node is also redrawn. BuildNode must run
 * before DrawNode or CheckValidity, because only BuildNode assigns the view they use.
 */
using System;
using System.Windows.Forms;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;

using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;

using VisualHint.SmartPropertyGrid;

using calravia.WSConfig.Common.StaticManagers;

using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.StaticManagers;
using CalraVia.Configurators.Common.Entities;
using calravia.WSConfig.Configurator.Project;

namespace calravia.WSConfig.Configurator.Nodes
{
    #region Class AddressNode

    class AddressNode : BTTreeNode
    {
        #region Members

        /// <summary>
        /// Node name, also passed to the property grid as its node name in BuildNode.
        /// </summary>
        private const string _name = "address";
        private const string _imageKey = "address";

        #endregion Members

        #region CTors

        /// <summary>
        /// The label comes from the language resources and the tree image is looked up by key, so
        /// AppHelper.TreeManager must be available before a node is constructed.
        /// </summary>
        internal AddressNode()
            : base(_name, Lang.treeview_address, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        { }
        #endregion CTors

        #region Properties

        internal override IBTView View
        {
            // Null until BuildNode has run.
            get { return _view; }
        }

        #endregion Properties

        #region Methods

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        /// <summary>
        /// Qui si può fare un aggiornamento del nodo
        /// </summary>
        internal override void InitNode()
        {
        }

        /// <summary>
        /// Crea la grid del nodo, la popola con i dati presenti nella classe dell'xml di configurazione e la disegna nell'apposita area
        /// </summary>
        internal override void BuildNode()
        {
            // Any failure while creating, filling or drawing the grid goes to ExceptionManager
            // with an unableToBuildNode code and is not rethrown to the caller.
            try
            {
                _view = new AddressPropertyGrid(_name, _imageList);
                // The grid keeps a reference to this project object; SetData throws if it is null.
                _view.SetData(AppHelper.GetProject().PiAddress);
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode),
                                         "[addressNode][BuildNode]");
            }
        }

        /// <summary>
        /// Disegna il nodo nell'area dedicata.
        /// Il refresh dei dati presenti nell'object model deve essere fatto prima di richiamare questo metodo
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                // Redraws the existing view, then places it in the display area; a view that was
                // never built ends up in the catch as unableToDrawNode.
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, (int)ImageManager.TreeImages.Still);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode),
                                         "[addressNode][DrawNode]");
            }

        }

        /// <summary>
        /// Verifica la presenza di eventuali stati di errore sui valori inseriti nel nodo.
        /// </summary>
        /// <param name="validityCheckMode">Definisce lo scope di chiamata per il check di validità</param>
        /// <param name="nodeStatus">Lista degli errori che vengono popolati dalla funzione</param>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // The grid check always returns true. Any exception is logged and replaced by an
                // unableToCheckNode BTException, which, unlike build and draw failures, reaches
                // the caller.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[AddressNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        /// <summary>
        /// No dependencies for this node
        /// </summary>
        internal override void DefineNodeDependencies() { }

        #endregion Methods
    }

    #endregion Class AddressNode

    #region Class AddressPropertyGrid

    /// <summary>
    /// Property grid with one row bound to the Address of a WSConfigProject.PiAddressNode.
    /// </summary>
    class AddressPropertyGrid : WSPropertyGrid
    {
        #region Members

        /// <summary>
        /// Set by SetData and read by Draw, so SetData must be called first.
        /// </summary>
        private WSConfigProject.PiAddressNode _nodeValue = null;

        #endregion Members

        #region Enums

        #endregion Enums

        #region CTors

        internal AddressPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        { }

        #endregion CTors

        #region Methods

        public override void SetData(object data)
        {
            try
            {
                // 'as' gives null both for a null argument and for an object of another type, so
                // both cases reach the exception below and are rethrown as unableToSetValueNode.
                _nodeValue = data as WSConfigProject.PiAddressNode;
                if (_nodeValue == null) { throw new Exception("nodeValue is null"); }
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "[AddressPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);

                RootEnum = base.AppendRootCategory((int)GridsRootCategoryType.Generic, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_address_comment;
                RootEnum.Property.ImageIndex = 0;

                // Id is the row's property id, which OnPropertyChanged later casts back to
                // AddressGrid to route the edit.
                Id = (int)AddressGrid.InternalUnit;
                PropertyEnumerator propertyEnum = base.AppendManagedProperty(RootEnum, Id,
                                                                             Lang.prpGrid_address_internalUnit_title, typeof(string),
                                                                             _nodeValue.Address,
                                                                             Lang.prpGrid_address_internalUnit_comment);
                propertyEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                propertyEnum.Property.Feel = base.GetRegisteredFeel("maskededit");
                // Two-character mask built from '9', with a space as the prompt character.
                propertyEnum.Property.Value.Look = new PropertyMaskedEditLook(new string('9', 2), ' ');
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "[AddressPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }
        
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                base.OnPropertyChanged(e);

                int propId = e.PropertyEnum.Property.Id;
                // A value that is not a string becomes null here and is still compared with
                // PreviousValue.
                string propValue = e.PropertyEnum.Property.Value.GetValue() as string;
                bool bReportModifications = false;
                bool bCheckFocus = false;

                // Editing back to the last value seen writes nothing and reports nothing.
                if (propValue != PreviousValue)
                {
                    // A row tagged PropertyError before the edit asks for a redraw after the change, so its
                    // tag and display are rebuilt.
                    if (e.PropertyEnum.Property.Tag.ToString() == "PropertyError")
                    {
                        bCheckFocus = true;
                    }

                    switch ((AddressGrid)e.PropertyEnum.Property.Id)
                    {
                        case AddressGrid.InternalUnit:
                            // Writes to the project's PiAddress directly rather than through
                            // _nodeValue; when the grid was built by BuildNode, both refer to the
                            // same object.
                            AppHelper.GetProject().PiAddress.Address = propValue;
                            bReportModifications = true;
                            break;
                        default:
                            break;
                    }
                }

                if (bReportModifications)
                {
                    // Stored so that repeating the same value is ignored next time.
                    PreviousValue = propValue;

                    // Records the changed row on the selected node before the project is told of
                    // the modification.
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = propId;
                    AppHelper.GetProject().ReportModifications();

                    if (bCheckFocus && base.GridContainsFocus) { AppHelper.TreeManager.SelectedNode.DrawNode(); }
                }
            }
            catch (Exception)
            {
                // Failures are handed to ExceptionManager and not rethrown, so the grid event
                // returns normally.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode),
                                         "[AddressPropertyGrid][OnPropertyChanged]");
            }
        }

        /// <summary>
        /// This grid records no errors. It only clears the status, fully in All mode and dependent
        /// entries otherwise, and always returns true.
        /// </summary>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // The caller receives the grid's own status object, not a copy made here.
            nodeStatus = CurrentNodeStatus;

            if (validityCheckMode == ValidityCheckModes.All) { nodeStatus.ResetAll(); }
            else { nodeStatus.ResetDependent(); }

            return true;
        }

        #endregion Methods
    }

    #endregion Class AddressPropertyGrid
}
