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
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Validation;
using CalraVia.GUI.CommonComponents.Plugins.AutomationAddress;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Core;

/// <summary>
/// Nodo che gestisce una griglia contenente azioni da eseguire e gli indirizzi a cui sono legati questi comandi
/// </summary>
namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// Nodo che gestisce una griglia contenente un elenco di comandi con relativo indirizzo (dove è il comando come indirizzo OpenWebNet).
    /// Utilizzato nelle schede Richiamo scenari e Azionamento carichi.
    /// </summary>
    internal class WebPagesAutomationOmzGridEx : WebPagesAutomationGridEx
    {
        // Del lock sul draw
        private bool _lockDraw;

        // Del tipo di sort
        private SortOrder _descSortOrder;
        /// <summary>
        /// Both sort fields start at the default enum value and are flipped on every header click,
        /// so the first click's direction depends on what SwitchSortOrder returns for that default.
        /// </summary>
        private SortOrder _addressSortOrder;

        /// <summary>
        /// Costruttore della classe WebPagesAutomationOmzGridEx.
        /// richiama la funzione del base nodes e aggiunge alcune icone per disegnare il nodo
        /// </summary>
        internal WebPagesAutomationOmzGridEx(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // Aggiunta delle immagini specifiche per il nodo
            ImageList.Images.Add("disabled", GenericRes.disabled);
            // "disabled" and "dimmer" are added to the shared ImageList by key; a constructor that
            // runs twice on the same list adds those keys again.
            ImageList.Images.Add("dimmer", GenericRes.dimmer);
        }

        /// <summary>
        /// Funzione che disegna il nodo, ovvero lo collega alla griglia e disegna la struttura e i dati
        /// </summary>
        /// <param name="nodeLabel">label del nodo, rappresenta il titolo della finestra</param>
        public override void Draw(string nodeLabel)
        {
            // Draw rebinds and rebuilds the whole structure on every call, so any column layout
            // left over from an earlier draw is discarded by RetrieveStructure.
            try
            {
                // The flag stays set across binding and formatting so OnFormattingRow skips its
                // address text while the rows are rebuilt; the finally block always clears it,
                // even when an exception is thrown.
                _lockDraw = true;

                if (this.NodeValue != null)
                {
                    this.SetDataBinding(this.NodeValue, "");

                    // RetrieveStructure must come after SetDataBinding, since the columns are
                    // taken from the bound Automation properties that FormatGrid then looks up by
                    // name.
                    this.RetrieveStructure();

                    this.FormatGrid();
                    // Titolo della finestra
                    this.RootTable.Caption = nodeLabel;
                    // Icona del nodo
                    this.RootTable.ImageIndex = 0;
                }
                else
                {
                    // A null NodeValue leaves an empty grid with no columns, so the column lookups
                    // in the event handlers must not run in that state.
                    this.ClearStructure();
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "[WebPagesAutomationOmzGridEx][Draw]");
                // The original exception is only logged; callers receive a BTException with
                // ConfiguratorDrawError and no inner exception.
                throw (new BTException((int)StaticManagers.ErrorCodes.unableToDrawView));
            }
            finally
            {
                _lockDraw = false;
                // Refresh runs after the lock is released so the rows are formatted again with the
                // address text filled in.
                Refresh();
            }
        }

        /// <summary>
        /// Funzione che nasconde le colonne e formatta le colonne di interesse
        /// </summary>
        private void FormatGrid()
        {
            // Eseguo un iterazione su tutte le colonne per nasconderle, semplicemente lo rendo
            // false poi rendo solo quelle di nostro interesse visibili
            foreach (GridEXColumn column in this.RootTable.Columns)
                column.Visible = false;

              // Rendo visibili le colonne di interesse
            this.RootTable.Columns["Description"].Visible = true;
            // Params is not a bound property, so it is added as an unbound column below and its
            // text is supplied per row by OnFormattingRow.
            this.RootTable.Columns["OmzType"].Visible = true;
           
            // Colonna dell'indirizzo del comando
            GridEXColumn paramsColumn = new GridEXColumn("Params");

            // Aggiunta delle colonne al nodo
            this.RootTable.Columns.AddRange(new GridEXColumn[] {paramsColumn});
            
            // Caption delle colonne
            this.RootTable.Columns["Description"].Caption = Lang.genericText_description;
            // Params is left at its default width; only Description and OmzType are given fixed
            // widths.
            this.RootTable.Columns["Params"].Caption = Lang.genericText_address;
            this.RootTable.Columns["OmzType"].Caption = Lang.gridEx_automation_commandType_caption;

            // Larghezza delle colonne
            this.RootTable.Columns["Description"].Width = 100;
            this.RootTable.Columns["OmzType"].Width = 70;

            // Ordine delle colonne
            this.RootTable.Columns["Description"].Position = 1;
            // Positions are set explicitly because the unbound Params column is appended after
            // every bound column and would otherwise be displayed last.
            this.RootTable.Columns["Params"].Position = 2;
            this.RootTable.Columns["OmzType"].Position = 3;
            
            // Caratteristiche delle colonne da editare
            this.RootTable.Columns["Description"].EditType = EditType.TextBox;
            this.RootTable.Columns["Description"].MaxLength = 15;

            this.RootTable.Columns["Params"].EditType = EditType.TextBox;
            // The mask admits up to eight digits, which is more than the 3-byte limit checked in
            // OnUpdatingCell, so larger values pass the mask and are rejected there.
            this.RootTable.Columns["Params"].InputMask = "99999999";
            // A blank prompt keeps unfilled mask positions from showing as placeholder characters;
            // a partly typed number is then parsed in OnUpdatingCell.
            this.RootTable.Columns["Params"].MaskPrompt = ' ';
            this.RootTable.Columns["Params"].MaxLength = 8;

            this.RootTable.Columns["OmzType"].EditType = EditType.DropDownList;
            this.RootTable.Columns["OmzType"].HasValueList = true;
            // The value-list keys are OmzAddressTypes values, so e.Value for this column can be
            // cast straight to OmzAddressTypes in OnUpdatingCell.
            this.RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.fixedAddress, Lang.gridEx_automation_type_list_index1));
            this.RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.chosenAddress, Lang.gridEx_automation_type_list_index2));
            this.RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.numberedAddress, Lang.gridEx_automation_type_list_index3));
        }

        
        /// <summary>
        /// Evento che scatta quando si inizializza la riga della griglia
        /// </summary>
        /// <param name="e">parametro di tipo RowLoadEventArgs</param>
        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            // The base handler always runs first, even when the draw lock makes this method return
            // early.
            BaseOnFormattingRow(e);

            // modifica fatta in modo tale che non faccia il formatting se lockDraw è true (altrimenti crasha)
            // perchè viene modificato il valore di NodeValue
            if (_lockDraw)
                return;

            // The Params cell shows the number from GetOmzNumber instead of a bound value, so what
            // the user sees comes from the row's Automation object.
            e.Row.Cells["Params"].Text = ((Automation)e.Row.DataRow).GetOmzNumber();
              
            
        }

        /// <summary>
        /// Evento che scatta all'avvenire della modifica della cella
        /// </summary>
        /// <param name="e">parametro di tipo UpdatingCellEventArgs</param>
        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            // Validation is done in this method instead of the direct parent's override, because
            // BaseOnUpdatingCell calls the handler one level above it.
            BaseOnUpdatingCell(e);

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

                    // Setting e.Value back to InitialValue cancels the edit and skips
                    // ReportModifications, so a rejected edit never marks the project as changed.
                    e.Value = e.InitialValue;
                    return;
                }
            }
            #endregion

            #region CONTROLLO INDIRIZZO OMZ

            // Se si sta modificando la colonna del tipo di indirizzo OMZ
            if (e.Column == RootTable.Columns["OmzType"])
            {
                // Controllo se l'indirizzo è già utilizzato
                if (AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(((Automation)SelectedItems[0].GetRow().DataRow).GetOmzNumber(), (OmzAddressTypes)e.Value)
                    && !object.Equals(e.Value, e.InitialValue))
                {
                    // The duplicate check pairs the row's current number with the newly chosen
                    // type, so changing only the type can still collide with another row.
                    System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    e.Value = e.InitialValue;
                    return;
                }
            }

            // Se si sta modificando la colonna parametri
            if (e.Column == RootTable.Columns["Params"])
            {
                // Se il numero inserito non è valido allora ripristino il vecchio valore
                int omzNumber;
                if (!Int32.TryParse(Convert.ToString(e.Value), out omzNumber) || omzNumber > NumericTextBox.UpperLimit3ByteUnsigned)
                {
                    // Masked text with no digits or with blanks between digits is rejected; only
                    // the upper bound is checked, and the message quotes both limits.
                    System.Windows.Forms.MessageBox.Show(Lang.validator_message_errorFormalAddressFormat(NumericTextBox.LowerLimit3ByteUnsigned, NumericTextBox.UpperLimit3ByteUnsigned), AppAttributes.SoftwareFriendlyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    e.Value = e.InitialValue;
                    return;
                }

                // Se l'indirizzo è già presente allora ripristino il vecchio valore
                if (AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(e.Value.ToString(), ((Automation)SelectedItems[0].GetRow().DataRow).GetOmzType()) && !object.Equals(e.Value, e.InitialValue))
                {
                    // This check pairs the new number with the row's current type, which mirrors
                    // the OmzType check above.
                    System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    // The row's number is updated only after both checks pass, so a rejected value
                    // leaves the object unchanged.
                    e.Value = e.InitialValue;
                    return;
                }

                // Ricostruisco l'indirizzo in seguito alla modifica
                ((Automation)SelectedItems[0].GetRow().DataRow).SetOmzNumber(e.Value.ToString(), ((Automation)SelectedItems[0].GetRow().DataRow).OmzType);
            }
            #endregion

            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>
        /// Evento che scatta immediatamente prima dell'editing
        /// </summary>
        /// <param name="e">parametro di tipo EditingCellEventArgs</param>
        protected override void OnEditingCell(EditingCellEventArgs e)
        {
            // The editor gets the raw number from GetOmzNumber, so the user edits digits only and
            // not the formatted cell text from OnFormattingRow.
            base.OnEditingCell(e);

            // Se si sta modificando la colonna indirizzo
            if (e.Column == RootTable.Columns["Params"])
            {
                // Rimuovo l'header dell'indirizzo per l'editing
                e.Value = ((Automation)CurrentRow.DataRow).GetOmzNumber();
            }
        }

        #region COLUMN HEADER SORT
        /// <summary>
        /// Evento di ordinamento delle colonne
        /// </summary>
        /// <param name="e">parametri di tipo ColumnActionEventArgs</param>
        protected override void OnColumnHeaderClick(ColumnActionEventArgs e)
        {
            // Only Description and Params sort the list; clicks on other headers keep the base
            // behaviour, and the indicators are left unchanged.
            base.OnColumnHeaderClick(e);

            // Controllo quale delle due colonne è stata cliccata
            if (e.Column != RootTable.Columns["Description"] && e.Column != RootTable.Columns["Params"])
                return;

            // Rimuovo tutti gli indicatori di sort
            foreach (GridEXColumn column in RootTable.Columns)
                column.SortIndicator = SortIndicator.None;

            // Se si è cliccato la colonna descrizione allora faccio lo swap del Sort sulla colonna e riordino
            if (e.Column == RootTable.Columns["Description"])
            {
                // Swap del Sort
                _descSortOrder = SwitchSortOrder(_descSortOrder);

                // Comparazione per il sort sulla colonna descrizione
                NodeValue.Sort(CompareDesc);

                // Rimetto l'indicatore sulla colonna ordinata descrizione
                RootTable.Columns["Description"].SortIndicator = (_descSortOrder == SortOrder.Ascending) ? SortIndicator.Ascending : SortIndicator.Descending;
            }

            // Se si è cliccato la colonna indirizzo allora faccio lo swap del Sort sulla colonna e riordino
            if (e.Column == RootTable.Columns["Params"])
            {
                // Swap del Sort
                _addressSortOrder = SwitchSortOrder(_addressSortOrder);

                // Comparazione per il sort sulla colonna indirizzo
                NodeValue.Sort(CompareAddress);

                // Rimetto l'indicatore sulla colonna ordinata indirizzo
                RootTable.Columns["Params"].SortIndicator =  (_addressSortOrder == SortOrder.Ascending) ? SortIndicator.Ascending: SortIndicator.Descending;
            }

            // Ricarico i dati nella griglia
            this.Refetch();

            // Sorting reorders NodeValue in place, so the project's saved order changes and a
            // header click is reported as a modification.
            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>
        /// Funzione per il Sort della colonna descrizione
        /// </summary>
        /// <param name="x">Primo elemento di comparazione</param>
        /// <param name="y">Secondo elemento di comparazione</param>
        private int CompareDesc(Automation x, Automation y)
        {
            // Each click flips the direction first, so the comparison always uses the order shown
            // by the new indicator.
            if (_descSortOrder == SortOrder.Ascending)
            {
                // String.CompareTo is culture-sensitive, and a null Description on x throws during
                // the sort.
                return ((WebPageItem)x).Description.CompareTo(((WebPageItem)y).Description);
            }
            else
            {
                return ((WebPageItem)y).Description.CompareTo(((WebPageItem)x).Description);
            }
        }

        /// <summary>
        /// Funzione per il Sort della colonna indirizzo
        /// </summary>
        /// <param name="x">Primo elemento di comparazione</param>
        /// <param name="y">Secondo elemento di comparazione</param>
        private int CompareAddress(Automation x, Automation y)
        {
            return CompareAddresses(x.GetOmzNumber(), y.GetOmzNumber(), _addressSortOrder);
        }
        #endregion
    }
}
