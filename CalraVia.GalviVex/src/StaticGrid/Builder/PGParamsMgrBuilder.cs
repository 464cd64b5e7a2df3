/*
 * Static helpers that fill a PGParametersManager property grid from an Entities model. Build
 * registers a grid mapping for every category id and parameter id in the model.
 * DrawGridBasedOnSelectedNodeId then clears the grid and walks one node's root categories, their
 * parameters and one level of child categories, getting property ids through those mappings, so
 * Build has to run first. Each appended parameter's property id is recorded in IdList and every
 * appended enumerator in PropList. PopulateValue later uses IdList to decide whether a dropdown
 * request belongs to a parameter and, for list content, supplies its item texts.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.StaticGrid.Converter;
using CalraVia.GalviVex.StaticGrid.Validator;
using CalraVia.GalviVex.Gui.StaticGrid.PropGrid;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using VisualHint.SmartPropertyGrid;
using System.ComponentModel;

namespace CalraVia.GalviVex.StaticGrid.Builder
{
    class PGParamsMgrBuilder
    {
        internal static void Build(PGParametersManager pg, Entities model)
        {
            // If either argument is null nothing is registered, and the later GetIdPropertyFrom...
            // lookups have no mappings to use.
            if (pg == null || model == null)
                return;

            model.GetAllCategories().ForEach(c => pg.AddPropertyCategoryMapping(c.Cid));
            model.GetAllParameters().ForEach(p => pg.AddPropertyParameterMapping(p.Pid));
        }

        /// <summary>
        /// Answers the grid's request for dropdown entries. It starts from an empty array, so
        /// properties missing from IdList, or whose content is not ListContent, get no entries.
        /// </summary>
        internal static void PopulateValue(PGParametersManager pg, DisplayedValuesNeededEventArgs e, Entities model)
        {
            string[] values = new string[] { };

            if (pg.IdList.Contains(e.PropertyEnum.Property.Id))
            {
                // Get the user selected property id
                int prpId = e.PropertyEnum.Property.Id;

                // Get the correspondant parameter idnstance
                Parameter par = model.GetParameter(pg.GetIdParameter(prpId));

                // Populate the dropdown menu with possible choices from the list content
                if (par.Content is ListContent)
                {
                    // Entries are the item Text values in list order. For example, items with
                    // texts "A" and "B" give ["A", "B"].
                    List<ListItem> listContentList = (par.Content as ListContent).List;
                    values = new string[listContentList.Count];

                    for (int i = 0; i< listContentList.Count; i++)
                        values[i] = listContentList[i].Text;
                }
            }
            e.DisplayedValues = values;
        }

        internal static void DrawGridBasedOnSelectedNodeId(PGParametersManager pg, Entities model, Node prpNode)
        {
            // Only pg and model are checked; prpNode is used without a check.
            if (pg == null || model == null)
                return;

            // Rebuilding IdList keeps property ids from a previously shown node from making
            // PopulateValue treat stale properties as parameters.
            pg.Clear();
            pg.IdList = new List<int>();

            // Only the node's root categories are drawn here. The following scroll step needs
            // prpNode.Status to be a PgStatusInformation, because the as cast would otherwise give
            // null.
            List<Category> rootCategories = model.GetRootCategoriesByNodeId(prpNode.Nid);
            AppendRootCategories(model, pg, rootCategories);

            // This should be done at the end on the entire model.
            pg.EnsurePropertyVisible((prpNode.Status as PgStatusInformation).FirstVisiblePropertyId);
        }

        /// <summary>
        /// Append all root categories with its child parameters and child categories to the <paramref name="pgItem"/>.
        /// </summary>
        /// <param name="model">Params Mgr model</param>
        /// <param name="pgItem">Fully customized PropertyGrid object</param>
        /// <param name="rootCategories">Fully customized root categories object</param>
        private static void AppendRootCategories(Entities model, PGParametersManager pgItem, List<Category> rootCategories)
        {
            foreach (Category rootCategory in rootCategories)
            {
                // The property id is looked up even for hidden categories but is used only when
                // the category is visible.
                int prpRootId = pgItem.GetIdPropertyFromCategory(rootCategory.Cid);

                // A hidden root category hides its whole subtree, because neither its parameters
                // nor its child categories are appended.
                if (rootCategory.Visible)
                {
                    PropertyEnumerator prpCategory = pgItem.AppendRootCategory(prpRootId, rootCategory.GetDescription());

                    prpCategory.Property.Comment = rootCategory.GetComment();

                    pgItem.PropList.Add(prpCategory);
                    
                    // The category's own parameters are appended first, before its child
                    // categories.
                    AppendParameters(pgItem, model.GetSortedChildParameters(rootCategory.Cid), prpCategory);
                    AppendChildCategories(model, pgItem, model.GetSortedChildCategories(rootCategory.Cid), prpCategory);
                }
            }
        }

        /// <summary>
        /// Append all parameters to the category <paramref name="catEnum"/> into the property grid <paramref name="pg"/>
        /// </summary>
        /// <param name="pg">Fully customized property grid</param>
        /// <param name="pars">List of parameters</param>
        /// <param name="catEnum">Actual category</param>
        private static void AppendParameters(PGParametersManager pg, List<Parameter> pars, PropertyEnumerator catEnum)
        {
            foreach (Parameter par in pars)
            {
                if (par.Visible)
                {
                    int prpPid = pg.GetIdPropertyFromParameter(par.Pid);

                    // Recording the id here is what later lets PopulateValue recognise this
                    // property as a parameter.
                    pg.IdList.Add(prpPid);
                    PropertyEnumerator prp = pg.AppendProperty(catEnum, prpPid, par.GetDescription(), par, "Value", par.GetComment());

                    pg.PropList.Add(prp);

                    // Assign right validator
                    prp.Property.Value.Validator = new BTParamsMgrValidator(pg, prp, par);

                    // Read-only and disabled states are set separately through the parameter
                    // mappings, so a parameter can be both at once.
                    if (par.ReadOnly)
                        pg.ReadonlyPropertyByParameter(par.Pid, true);
                    if (!par.Enabled)
                        pg.EnablePropertyByParameter(par.Pid, false);

                    // Only the Error and Warning statuses get special tags; every other status is
                    // tagged normal.
                    switch (par.ParameterStatus)
                    {
                        case EntityStatus.Error:
                            prp.Property.Tag = new BTPropertyTag(PropertyStatusTags.PropertyError);
                            break;
                        case EntityStatus.Warning:
                            prp.Property.Tag = new BTPropertyTag(PropertyStatusTags.PropertyWarning);
                            break;
                        default:
                            prp.Property.Tag = new BTPropertyTag(PropertyStatusTags.PropertyNormal);
                            break;
                    }

                    // The feel is chosen by content type. Types not listed here, such as Float,
                    // keep the grid's default feel and look.
                    switch (par.Content.Type)
                    {
                        case ModelEntityType.List:
                        case ModelEntityType.TagList:
                        case ModelEntityType.NumericList:
                            prp.Property.Feel = pg.GetRegisteredFeel("list");
                            break;
                        case ModelEntityType.Plugin:
                        case ModelEntityType.EditorScenari:
                            prp.Property.Feel = pg.GetRegisteredFeel("button");
                            break;
                        case ModelEntityType.Date:
                            prp.Property.Feel = pg.GetRegisteredFeel("datetime");
                            break;
                        case ModelEntityType.TrackBar:
                            TrackBarContent tbcont = par.Content as TrackBarContent;

                            // Replaces the BTParamsMgrValidator assigned above with a validator
                            // bounded by TrackBarMin and TrackBarMax, which uses a new
                            // ParamsMgrConverter.
                            BTPropertyValidatorMinMax minMaxValidator = new BTPropertyValidatorMinMax(
                                tbcont.TrackBarMin, tbcont.TrackBarMax, new ParamsMgrConverter(), par, prp.Property);
                            prp.Property.Value.Validator = minMaxValidator;
                            prp.Property.Feel = pg.GetRegisteredFeel("trackbar");
                            break;
                        case ModelEntityType.Int:
                            prp.Property.Feel = pg.GetRegisteredFeel("maskededit");
                            prp.Property.Look = new PropertyMaskedEditLook("99999999999999999", ' ');
                            break;
                        case ModelEntityType.String:
                            // A String parameter gets the password feel and look only when its
                            // content is a GenericContent with Encrypt set; other strings keep the
                            // defaults.
                            if (par.Content is GenericContent && (par.Content as GenericContent).Encrypt)
                            {
                                prp.Property.Feel = pg.GetRegisteredFeel("editpwd");
                                prp.Property.Look = new PropertyPasswordLook();
                            }
                            break;
                    }

                    // Bold marks parameters whose value has been modified; it is applied after all
                    // other settings.
                    if (par.Modified)
                        pg.SetPropertyFontBold(prpPid, true);

                }
            }
        }

        /// <summary>
        /// Append all categories to the category <paramref name="rootEnum"/> into the PropertyGrid <paramref name="pg"/>
        /// </summary>
        /// <param name="pg">Fully customized PropertyGrid</param>
        /// <param name="childCategories">List of categories</param>
        /// <param name="rootEnum">Actual root category</param>
        private static void AppendChildCategories(Entities model, PGParametersManager pg, List<Category> childCategories, PropertyEnumerator rootEnum)
        {
            // Walks only one level: each visible child category gets its parameters, but its own
            // child categories are never visited. A hidden child category skips its parameters as
            // well.
            foreach (Category childCategory in childCategories)
            {
                if (childCategory.Visible)
                {
                    int prpChildId = pg.GetIdPropertyFromCategory(childCategory.Cid);
                    
                    PropertyEnumerator prpChild = pg.AppendSubCategory(rootEnum, prpChildId, childCategory.GetDescription());

                    prpChild.Property.Comment = childCategory.GetComment();


                    pg.PropList.Add(prpChild);

                    AppendParameters(pg, model.GetSortedChildParameters(childCategory.Cid), prpChild);
                }
            }
        }
    }
}
