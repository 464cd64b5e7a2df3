/*
 * Edits a list of Light entries in a grid. SetData stores the list; Draw binds it, rebuilds the
 * columns and formats them, and row formatting fills the Params cell with a description the
 * project derives from each light's address. OnUpdatingCell checks descriptions and keeps dimmer
 * and blinking from being active together. The Params ellipsis button opens the automation address
 * picker and stores the chosen value behind the "*1*0*" prefix unless automation already uses it.
 * _lockDraw is true from the start of Draw until its finally block, and row formatting checks it
 * before the address lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents;
using CalraVia.GUI.CommonComponents.Plugins.Designer;
using CalraVia.GUI.Template;
using Janus.Windows.GridEX;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Validation;
using CalraVia.GUI.CommonComponents.Plugins.AutomationAddress;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesLightsGridEx : WSGridEx
    {
        /// <summary>
        /// The list bound to the grid; it is null whenever SetData received something that is not a
        /// List&lt;Light&gt;, and Draw then clears the grid instead of binding.
        /// </summary>
        private List<Light> _nodeValue;
        /// <summary>
        /// Raised by Draw and cleared in its finally block; OnFormattingRow returns early while it
        /// is set, so no address lookup runs during binding and structure rebuild.
        /// </summary>
        private bool _lockDraw;

        /// <summary>
        /// The image keys added here ("disabled", "dimmer", "blinking", "timing") are the ones the
        /// drop-down value list items in FormatGrid refer to.
        /// </summary>
        internal WebPagesLightsGridEx(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // Aggiunta delle immagini specifiche per il nodo
            ImageList.Images.Add("disabled", GenericRes.disabled);
            ImageList.Images.Add("dimmer", GenericRes.dimmer);
            ImageList.Images.Add("blinking", GenericRes.blinking);
            ImageList.Images.Add("timing", GenericRes.timing);
        }

        protected List<Light> NodeValue
        {
          get {return _nodeValue;}
        }

        /// <summary>
        /// Assigns with "as", so a null argument or any other type leaves _nodeValue null instead
        /// of throwing; the catch turns any other exception into a BTException with
        /// unableToSetValueNode.
        /// </summary>
        public override void SetData(object data)
        {
            try
            {
                _nodeValue = data as List<Light>;
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "[WebPagesLightsGridEx][SetData]");
                throw (new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode));
            }
        }

        /// <summary>
        /// Any failure is logged and rethrown as a BTException with unableToDrawView; the finally
        /// block clears _lockDraw and refreshes even then.
        /// </summary>
        public override void Draw(string nodeLabel)
        {
            try
            {
                _lockDraw = true;

                if (this.NodeValue != null)
                {
                    this.SetDataBinding(this.NodeValue, "");

                    // RetrieveStructure builds the columns from the bound Light items, and it must
                    // come before FormatGrid, which looks up columns such as "Dimmer" by name and
                    // would find none otherwise.
                    this.RetrieveStructure();

                    this.FormatGrid();
                    // Titolo della finestra
                    this.RootTable.Caption = nodeLabel;
                    // Icona del nodo
                    this.RootTable.ImageIndex = 0;
                }
                else
                {
                    this.ClearStructure();
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "[WebPagesLightsGridEx][Draw]");
                throw (new BTException((int)StaticManagers.ErrorCodes.unableToDrawView));
            }
            finally
            {
                _lockDraw = false;
                Refresh();
            }
        }

        /// <summary>
        /// Funzione che formatta la griglia
        /// </summary>
        private void FormatGrid()
        {
            // Eseguo un iterazione su tutte le colonne per nasconderle, semplicemente lo rendo
            // false poi rendo solo quelle di nostro interesse visibili
            foreach (GridEXColumn column in this.RootTable.Columns)
                column.Visible = false;

            // Rendo visibili le colonne di interesse
            this.RootTable.Columns["Description"].Visible = true;
            this.RootTable.Columns["Dimmer"].Visible = true;
            this.RootTable.Columns["Timing"].Visible = true;
            this.RootTable.Columns["Blinking"].Visible = true;

            // Colonna dell'indirizzo del comando
            GridEXColumn paramsColumn = new GridEXColumn("Params");

            // Aggiunta delle colonne al nodo
            this.RootTable.Columns.AddRange(new GridEXColumn[] { paramsColumn });

            // Caption delle colonne
            this.RootTable.Columns["Description"].Caption = Lang.genericText_description;
            // Params is the only column not produced by RetrieveStructure; it has no bound value
            // of its own, and its text is written per row in OnFormattingRow.
            this.RootTable.Columns["Params"].Caption = Lang.genericText_parameters;
            this.RootTable.Columns["Dimmer"].Caption = Lang.gridEx_lights_dimmer_caption;
            this.RootTable.Columns["Timing"].Caption = Lang.gridEx_lights_timing_caption;
            this.RootTable.Columns["Blinking"].Caption = Lang.gridEx_lights_blinking_caption;

            // Larghezza delle colonne
            this.RootTable.Columns["Description"].Width = 100;
            this.RootTable.Columns["Dimmer"].Width = 70;
            this.RootTable.Columns["Timing"].Width = 70;
            this.RootTable.Columns["Blinking"].Width = 70;

            // Ordine delle colonne
            this.RootTable.Columns["Description"].Position = 1;
            this.RootTable.Columns["Params"].Position = 2;
            this.RootTable.Columns["Dimmer"].Position = 3;
            this.RootTable.Columns["Timing"].Position = 4;
            this.RootTable.Columns["Blinking"].Position = 5;

            // Caratteristiche delle colonne da editare
            this.RootTable.Columns["Description"].EditType = EditType.TextBox;
            this.RootTable.Columns["Description"].MaxLength = 15;

            // The ellipsis button on Params raises OnColumnButtonClick, which is the only way this
            // class changes a light's address.
            RootTable.Columns["Params"].EditType = EditType.TextBoxButton;
            RootTable.Columns["Params"].ButtonStyle = ButtonStyle.Ellipsis;
            RootTable.Columns["Params"].ButtonDisplayMode = CellButtonDisplayMode.UseTextFormat;
            RootTable.Columns["Params"].TextAlignment =TextAlignment.Near;
            
            RootTable.Columns["Dimmer"].EditType = EditType.DropDownList;
            RootTable.Columns["Dimmer"].HasValueList = true;
            // Dimmer keys are "0", "1" and "2"; "0" means disabled and is the value OnUpdatingCell
            // compares against when it enforces the dimmer and blinking rule.
            RootTable.Columns["Dimmer"].ValueList.Add(new GridEXValueListItem("0", Lang.genericText_notEnabled, "disabled"));
            RootTable.Columns["Dimmer"].ValueList.Add(new GridEXValueListItem("1", Lang.gridEx_lights_dimmer_list_index1,"dimmer"));
            RootTable.Columns["Dimmer"].ValueList.Add(new GridEXValueListItem("2", Lang.gridEx_lights_dimmer_list_index2,"dimmer"));
            
            RootTable.Columns["Timing"].EditType =EditType.DropDownList;
            RootTable.Columns["Timing"].HasValueList = true;
            RootTable.Columns["Timing"].ValueList.Add(new GridEXValueListItem("0", Lang.genericText_notEnabled, "disabled"));
            // Timing keys run "11" to "15" for 1 to 5 minutes, e.g. i = 3 gives key "13"; then
            // "16", "17" and "18" for the 15 minute, 30 second and 0.5 second entries.
            for (int i = 1; i <= 5; i++)
                RootTable.Columns["Timing"].ValueList.Add(new GridEXValueListItem((10+i).ToString() ,Lang.gridEx_lights_dimmer_list_minFormat(i.ToString()),"timing"));
            RootTable.Columns["Timing"].ValueList.Add(new GridEXValueListItem("16", Lang.gridEx_lights_dimmer_list_minFormat("15"),"timing"));
            RootTable.Columns["Timing"].ValueList.Add(new GridEXValueListItem("17", Lang.gridEx_lights_dimmer_list_secFormat("30"),"timing"));
            RootTable.Columns["Timing"].ValueList.Add(new GridEXValueListItem("18", Lang.gridEx_lights_dimmer_list_secFormat("0.5"),"timing"));

            
            RootTable.Columns["Blinking"].EditType =EditType.DropDownList;
            RootTable.Columns["Blinking"].HasValueList = true;
            RootTable.Columns["Blinking"].ValueList.Add(new GridEXValueListItem("0", Lang.genericText_notEnabled ,"disabled"));
            // The key is 20 + (2i - 1): i = 0.5 gives "20", i = 1 gives "21", i = 8 gives "35".
            // Steps of 0.5 are exact in a double, so the loop ends exactly at 8 with 16 entries.
            for (double i = 0.5d; i <= 8; i += 0.5d)
            {
                // per il marchio Calberix il lampeggio arriva al massimo a 5 sec, altrimenti fino a 8 sec
                if (AppAttributes.Brand == Brands.Calberix.ToString() && i > 5)
                {
                    // For the Calberix brand the list stops after 5 s, which is key "29".
                    break;
                }

                else
                    RootTable.Columns["Blinking"].ValueList.Add(new GridEXValueListItem(
                        Convert.ToString((2*10)+((i*2) - 1)), Lang.gridEx_lights_blinking_listFormat(i), "blinking"));// sono numeri da 20 a 35
            }
        }

        /// <summary>
        /// Lets a derived class that overrides OnFormattingRow run the base grid's formatting
        /// without the Params lookup below.
        /// </summary>
        protected void BaseOnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);
        }

        // formattazione sul'address
        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);

            // modifica fatta in modo tale che non faccia il formatting se lockDraw è true (altrimenti crasha)
            // perchè viene modificato il valore di NodeValue
            if (_lockDraw)
                return;
            
            // The row's DataRow is cast with "as", so a row that is not a Light passes null to the
            // project's lookup.
            e.Row.Cells["Params"].Text = AppHelper.GetProject().Lights.GetDescriptionFormAddress(e.Row.DataRow as Light);              
        }

        /// <summary>
        /// Lets a derived class that overrides OnUpdatingCell run the base grid's handling without
        /// the checks below.
        /// </summary>
        protected void BaseOnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);
        }

        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            // An unchanged value returns here, before ReportModifications, so reopening a cell and
            // leaving it as it was does not count as a modification.
            base.OnUpdatingCell(e);

            // Se non è avvenuto il cambio di valori
            if (object.Equals(e.Value, e.InitialValue))
                return;

            #region CONTROLLO DESCRIZIONE
            // Se si sta modificando la colonna descrizione
            if (e.Column == RootTable.Columns["Description"])
            {
                // Faccio il check della descrizione
                if (!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == String.Empty)
                {
                    // Messaggio d'errore
                    MessageBox.Show(Lang.genericText_message_descriptionNotValid,
                                    AppAttributes.SoftwareFriendlyName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                    // Putting back InitialValue cancels the edit, and returning skips
                    // ReportModifications.
                    e.Value = e.InitialValue;
                    return;
                }
            }
            #endregion

            #region dimmer
            // Only a switch from "0" to an active dimmer clears blinking; moving between "1" and
            // "2" leaves Blinking as it is. Refresh redraws the row so the reset Blinking cell is
            // shown.
            if (e.Column == RootTable.Columns["Dimmer"])
            {
                // se prima era disattivato e lo si attiva, allora disattivo blinking
                if((string)e.InitialValue == "0" && (string)e.Value != "0")
                {
                    ((Light)SelectedItems[0].GetRow().DataRow).Blinking = "0";
                }

                Refresh();   
            }
            #endregion
           

            #region BLINKING
            // The dimmer value read here is the one already stored on the selected light, so
            // enabling blinking is refused whenever dimmer is "1" or "2".
            if (e.Column == RootTable.Columns["Blinking"])
            {
                // se dimmer è attivato
                if (((Light)SelectedItems[0].GetRow().DataRow).Dimmer != "0")
                {
                    // se è attivato lo disattivo
                    if ((string)e.Value != "0")
                    {
                        // Any nonzero blinking choice with an active dimmer is refused and the old
                        // value is restored.
                        MessageBox.Show(Lang.gridEx_lights_message_cantSetBlinking,
                                            AppAttributes.SoftwareFriendlyName,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);

                        e.Value = e.InitialValue;
                    }

                    // blinking e dimmer non possono essere settati contemporaneamente
                    return;
                }
            }
            #endregion
          
            // Reached by valid description edits, dimmer edits, blinking edits while dimmer is
            // "0", and edits to any other column.
            AppHelper.GetProject().ReportModifications();
            
        }

        protected override void OnCellValueChanged(ColumnActionEventArgs e)
        {
            base.OnCellValueChanged(e);

            // Only Dimmer, Timing and Blinking use drop-down lists here; UpdateData commits their
            // selection at once instead of waiting for the user to leave the cell.
            if (e.Column.EditType ==EditType.DropDownList)
                UpdateData();
        }

       
        protected override void OnColumnButtonClick(ColumnActionEventArgs e)
        {
            base.OnColumnButtonClick(e);
            
            // Opens the shared address picker in automation mode, passing the application's
            // language, text resource id and current log level.
            AutomationAddressUtility pluginManager = new AutomationAddressUtility(GenericUtilities.AppLanguage,
                                                                  ((BTResourceManager)Lang.ResXResourceManager).TextID,
                                                                  LogManager.GetLogLevel(), 
                                                                  AddressType.automation, false,false,true);

                      // The selected light's current GetWhere value is passed as the picker's
                      // single starting value.
                      pluginManager.SetValues(new System.Collections.ArrayList(new Object[]{((Light)SelectedItems[0].GetRow().DataRow).GetWhere()}));
                      pluginManager.Show();

                      // Non devo proseguire se l'utente non ha confermato la scelta
                      if (pluginManager.GetResponse() == CalraVia.GUI.Plugins.Common.Response.Cancel)
                          return;

                      // Prendo il nuovo indirizzo
                      string newAddress = pluginManager.GetValues()[0].ToString();

                      // Addresses are stored as "*1*0*" followed by the picked value, e.g. picking
                      // "21" gives "*1*0*21"; choosing the current address again changes nothing
                      // and reports nothing.
                      if (((Light)SelectedItems[0].GetRow().DataRow).Address == ("*1*0*" + newAddress))
                          return;

                      #region CONTROLLO INDIRIZZO  
                      // Se l'indirizzo è già usato in un comando automazione
                      if (AppHelper.GetProject().Automation.CheckIfAutomationAddressUsed("*1*0*" + newAddress))
                      {
                          // Messaggio d'errore
                          MessageBox.Show(Lang.gridEx_lights_message_addressAlreadyUsedInAutomation,
                                          AppAttributes.SoftwareFriendlyName,
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Error);
                          // An address already used by an automation command is refused with a
                          // message and the light keeps its previous address.
                          return;
                      }
                      #endregion

                      // Ricostruisco l'indirizzo in seguito alla modifica
                      ((Light)SelectedItems[0].GetRow().DataRow).Address = "*1*0*" + newAddress;

                      // Reported only after the new address has been assigned; Refresh then reruns
                      // row formatting so Params shows the new description.
                      AppHelper.GetProject().ReportModifications();

                      Refresh();
        }

       
        /// <summary>
        /// Never reports an error: it always returns true, resetting every status in the All mode
        /// and only the dependent ones in any other mode.
        /// </summary>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            nodeStatus = CurrentNodeStatus;
            if (validityCheckMode == ValidityCheckModes.All)
                nodeStatus.ResetAll();
            else
                nodeStatus.ResetDependent();
            return true;
        }
    }
}
