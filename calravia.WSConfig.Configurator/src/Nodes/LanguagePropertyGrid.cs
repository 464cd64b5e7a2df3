/*
 * Shows one language choice as a drop-down entry in a property grid and writes the chosen entry
 * back to a language node. SetData must run before Draw, because Draw reads the current value from
 * the stored node and OnPropertyChanged writes to it. Draw builds a root category and one list
 * property. The grid library then asks OnDisplayedValuesNeeded for the entries, and a selection
 * arrives in OnPropertyChanged as a list index, which is passed to the node and reported to the
 * project as a modification. CheckValidity only resets the node status and always reports success.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using VisualHint.SmartPropertyGrid;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Configurator.Utilities;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.Core.Resources;
using CalraVia.GUI.Plugins.Common;
using CalraVia.GUI.CommonComponents.Plugins.AutomationAddress;

namespace calravia.WSConfig.Configurator.Nodes
{
    class LanguagePropertyGrid : WSPropertyGrid
    {
        /// <summary>
        /// Language node being edited; SetData sets it, Draw reads from it and OnPropertyChanged
        /// writes to it.
        /// </summary>
        private Project.WSConfigProject.LanguageNode _nodeValue;

        internal LanguagePropertyGrid(String nodeName,
            System.Windows.Forms.ImageList imageList)
            : base(nodeName, imageList)
        { }

        /// <summary>
        /// `as` turns an object of another type into null, so both null and wrong-type input are
        /// logged and rethrown as an unableToSetValueNode BTException.
        /// </summary>
        public override void SetData(Object data)
        {
            try
            {
                _nodeValue = data as Project.WSConfigProject.LanguageNode;

                if (_nodeValue == null)
                {
                    throw new Exception("nodeValue is null");
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[LanguagePropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }


        public override void Draw(String nodeLabel)
        {
            try
            {
                // Base drawing runs before any category or property is appended to the grid.
                base.Draw(nodeLabel);

                //root
                RootEnum = AppendRootCategory(-1, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_language_comment;
                RootEnum.Property.ImageIndex = 0;

                // This Id must equal LanguagePgId.Language, otherwise OnPropertyChanged ignores
                // changes to this entry.
                Id = 1;
                PropertyEnumerator propEnum = AppendManagedProperty(RootEnum, Id,
                        Lang.prpGrid_language_title, typeof(String),
                            _nodeValue.FromXmlLanguage(),
                        Lang.prpGrid_languageValue_comment);
                propEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                propEnum.Property.Value.ImageSize = new Size(16, 16);
                // The list feel makes the grid ask OnDisplayedValuesNeeded for the entries and
                // edit the value through the PropInPlaceList that OnPropertyChanged reads.
                propEnum.Property.Feel = GetRegisteredFeel("list");
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[LanguagePropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }


        #region Event managements
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                base.OnPropertyChanged(e);

                int id = e.PropertyEnum.Property.Id;

                String propvalue = e.PropertyEnum.Property.Value.GetValue() as String;

                bool projectModified = false;
                bool repaintGridContainer = false;

                // Reselecting the value already shown is ignored, so the project is not marked
                // modified; PreviousValue is updated only after a handled change.
                if (propvalue != PreviousValue)
                {
                    // A property tagged "PropertyError" was in error; after a valid change the whole node is
                    // redrawn to clear that state.
                    if (e.PropertyEnum.Property.Tag.ToString() == "PropertyError")
                    {
                        repaintGridContainer = true;
                    }

                    switch (id)
                    {
                        #region Language
                        case (int)LanguagePgId.Language:
                            // The node receives the selected list index, not the display text:
                            // picking the third entry, English, passes 2, so the list order in
                            // OnDisplayedValuesNeeded decides which language each index stands
                            // for.
                            _nodeValue.ToXmlLanguage(((PropInPlaceList)InPlaceControl).SelectedIndex);
                            projectModified = true;
                            break;
                        #endregion

                        default:
                            break;
                    }
                }

                if (projectModified)
                {
                    // Recording the accepted value makes a later event carrying the same text a
                    // no-op.
                    PreviousValue = propvalue;

                    // The changed Id is stored on the selected tree node before the project is
                    // told about the modification.
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = id;
                    AppHelper.GetProject().ReportModifications();

                    // The node is redrawn only when an error-tagged property was corrected and the
                    // grid holds focus, which rebuilds the grid from the node data.
                    if (repaintGridContainer && GridContainsFocus)
                    {
                        AppHelper.TreeManager.SelectedNode.DrawNode();
                    }
                }
            }
            catch (Exception)
            {
                // Failures are reported through ExceptionManager and not rethrown, so they stay
                // inside the grid's event handler.
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToChangeValueNode), "[LanguagePropertyGrid][OnPropertyChanged]");
            }
        }


        protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            try
            {
                base.OnDisplayedValuesNeeded(e);

                // Entry positions are the indices written by OnPropertyChanged: Italian is 0,
                // French 1 and Polish 16, so inserting or reordering entries changes which
                // language a stored index means.
                string[] list =
                    {
                        Lang.prpGrid_language_list_italian,
                        Lang.prpGrid_language_list_french,
                        Lang.prpGrid_language_list_english,
                        Lang.prpGrid_language_list_german,
                        Lang.prpGrid_language_list_spanish,
                        Lang.prpGrid_language_list_flemish,           // Fiammingo
                        Lang.prpGrid_language_list_portuguese,	    // Portoghese
                        Lang.prpGrid_language_list_arabic,	    // Arabo
                        Lang.prpGrid_language_list_traditionalChinese,
                        Lang.prpGrid_language_list_simplifiedChinese,
                        Lang.prpGrid_language_list_slovenian,	// sloveno
                        Lang.prpGrid_language_list_hungarian,	// ungherese
                        Lang.prpGrid_language_list_croatian,		// croato
                        Lang.prpGrid_language_list_russian,		// russo
                        Lang.prpGrid_language_list_turkish,		// turco
                        Lang.prpGrid_language_list_greek,		// greco
                        Lang.prpGrid_language_list_polish		// polacco
                    };
                e.DisplayedValues = list;
            }
            catch (BTException ex)
            {
                // Only BTException is caught here and replaced by an unableToDrawView BTException;
                // other exception types pass through unchanged.
                LogManager.LogException(ex, "[LanguagePropertyGrid][OnDisplayedValuesNeeded]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }
        #endregion

        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // Fixed or ReadOnly fields are always OK, but they are tested in case of project only: this reduces the CheckValidity time
            nodeStatus = CurrentNodeStatus;

            // An All check clears every status flag of the node, any other mode only the dependent
            // ones, and the method always returns true.
            if (validityCheckMode == ValidityCheckModes.All)
            {
                nodeStatus.ResetAll();
            }
            else
            {
                nodeStatus.ResetDependent();
            }

            return true;
        }
    }
}
