using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using System;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.StaticManagers;
using static calravia.WSConfig.Configurator.Utilities.GenericUtilities;
using VisualHint.SmartPropertyGrid;
using calravia.WSConfig.Configurator.Resources.Languages;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Base property grid with the application theme applied.
	/// </summary>
	internal abstract class WSPropertyGrid : BTPropertyGrid
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="nodeName">Node Name.</param>
		/// <param name="imageList">Image list for icons.</param>
		protected WSPropertyGrid(string nodeName, ImageList imageList)
			: base(nodeName, imageList)
		{
			// Apply the theme.
			ThemeParser.ApplyTheme(this);
		}
	}

	/// <summary>
	/// Property grid class for appliances.
	/// </summary>
	internal class WebPagesAppliancesPropertyGrid : WSPropertyGrid
	{
		#region Constant member variables

		// Masks.
		internal const int BitDescription = 0x80;

		#endregion

		#region Private Members

		// Members.
		private AppliancesNode _nodeValue;
		/// <summary>
		/// Masks added to a row index to build property ids; GetSelectedItemIndex removes them
		/// again.
		/// </summary>
		private readonly List<int> _bitArray = new List<int>();

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="nodeName">Node Name.</param>
		/// <param name="imageList">Image list for icons.</param>
		public WebPagesAppliancesPropertyGrid(string nodeName, ImageList imageList)
			: base(nodeName, imageList)
		{
			// Fill the icons lists.
			ImageListValues = new ImageList[1];
			// One image list per value-icon set; only one set is used.
			for (int i = 0; i < ImageListValues.Length; i++)
			{
				ImageListValues[i] = new ImageList();
			}

			// Fill image list for value icons.
			FillValuesIcons(Resources.GenericRes.disabled, 0, 1);
			// The disabled icon is added first, then the enabled one, so their order fixes their
			// indexes.
			FillValuesIcons(Resources.GenericRes.enabled, 0, 1);

			// Support bit arrays.
			_bitArray.Add(BitDescription);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Set the data for the node.
		/// </summary>
		/// <param name="data">Data.</param>
		public override void SetData(Object data)
		{
			try
			{
				// Set the data.
				_nodeValue = data as AppliancesNode;
			}
			catch (Exception ex)
			{
				// Log exception.
				LogManager.LogException(ex, "[WebPagesAppliancesPropertyGrid][SetData]");

				// Throw BTException.
				throw new BTException((int)ErrorCodes.unableToSetValueNode);
			}
		}

		/// <summary>
		/// Draw the bound grid.
		/// </summary>
		/// <param name="nodeLabel">Node label.</param>
		public override void Draw(string nodeLabel)
		{
			try
			{
				// Call the base implementation.
				base.Draw(nodeLabel);

				// Append root category and group.
				RootEnum = AppendRootCategory(Id = -1, nodeLabel);
				// The root category keeps id -1, which GetSelectedItemIndex maps to no selection.
				RootEnum.Property.Comment = string.Empty;
				RootEnum.Property.ImageIndex = 0;

				// Append the groups.
				PropertyEnumerator appliance;
				PropertyEnumerator applianceGroup;
				// Id starts at -1, so the first appliance gets Id 0 and header number 1.
				int id;

				// Throws if SetData received something other than an AppliancesNode, because the
				// "as" cast then left the field null.
				foreach (Appliance item in _nodeValue.GetAppliances)
				{
					Id++;
					applianceGroup = AppendSubCategory(RootEnum, Id,
					                                   string.Format(Lang.prpGrid_appliances_header, Id + 1));
					applianceGroup.Property.Tag = PropertyStatusTags.PropertyNormal;
					applianceGroup.Property.ImageIndex = 1;

					// Append the description.
					id = Id + BitDescription;
					// The description property id is the appliance index plus 0x80, for example
					// index 3 gives 0x83. This stays unique and decodable only while the index is
					// below 0x80.
					appliance = AppendManagedProperty(applianceGroup, id, Lang.prpGrid_appliances_description_title,
					                                  typeof(string), item.Description, Lang.prpGrid_appliances_description_comment);
					appliance.Property.Tag = PropertyStatusTags.PropertyNormal;
					appliance.Property.Feel = GetRegisteredFeel("maskededit");
					// Fifteen mask characters limit a description to 15 characters, padded with
					// spaces.
					appliance.Property.Value.Look = new PropertyMaskedEditLook("CCCCCCCCCCCCCCC", ' ');
					appliance.Property.Value.Validator = new BTPropertyValidatorDescription(false);
				}
			}
			catch (Exception ex)
			{
				// Log exception.
				LogManager.LogException(ex, "[WebPagesAppliancesPropertyGrid][Draw]");

				// Throw BTException.
				throw new BTException((int)ErrorCodes.unableToDrawView);
			}
		}

		/// <summary>
		/// Overload of the FilterGrids.BaseGrid.PropertyGrids.BaseLinePropertyGrid.OnDisplayedValuesNeeded method.
		/// </summary>
		/// <param name="e">Event argument.</param>
		protected override void OnDisplayedValuesNeeded(VisualHint.SmartPropertyGrid.DisplayedValuesNeededEventArgs e)
		{
			try
			{
				// Call implementation at base.
				base.OnDisplayedValuesNeeded(e);
			}
			catch (BTException ex)
			{
				// Log exception.
				LogManager.LogException(ex, "[WebPagesAppliancesPropertyGrid][OnDisplayedValuesNeeded]");

				// Rethrow exception.
				throw new BTException((int)ErrorCodes.unableToDrawView);
			}
		}

		/// <summary>
		/// Concrete instancing of the OnPropertyChanged method.
		/// </summary>
		/// <param name="e">Object containing data to the event handler.</param>
		protected override void OnPropertyChanged(VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
		{
			try
			{
				// Call implementation at base.
				base.OnPropertyChangedForTrackbar(e, 10, e.PropertyEnum.Property.Value.DisplayStringWithoutLook.Trim());

				// Do stuff.
				int id = e.PropertyEnum.Property.Id;
				// Compared with PreviousValue so that an unchanged value neither writes data nor
				// reports a modification.
				string propertyValue = e.PropertyEnum.Property.Value.GetValue().ToString();
				bool changed = false;
				bool refresh = false;

				if (propertyValue != PreviousValue)
				{
					// Set if the property was validated.
					if ((PropertyStatusTags)e.PropertyEnum.Property.Tag == PropertyStatusTags.PropertyError)
					{
						// A value that was previously flagged as not valid needs the tree node
						// redrawn so its status mark is updated.
						refresh = true;
					}

					// Do the job depending on the id.
					if ((id & BitDescription) == BitDescription)
					{
						// Removing the mask gives back the list index, for example 0x83 gives 3.
						int index = id - BitDescription;
						_nodeValue.GetAppliances[index].Description = propertyValue;
						changed = true;
					}
				}

				// Redraw the treeVeiw in case of name match new name.
				if (changed)
				{
					// Change the previous value.
					PreviousValue = propertyValue;

					// Call the project float event.
					AppHelper.TreeManager.SelectedNode.ChangedPropertyId = id;
					// The tree is told which property changed before the project change is
					// reported.
					AppHelper.GetProject().ReportModifications();

					// Redraw necessary for status indication.
					if (refresh && GridContainsFocus)
					{
						// Only redrawn while the grid has focus.
						AppHelper.TreeManager.SelectedNode.DrawNode();
					}
				}
			}
			catch (Exception)
			{
				// All errors are handled here and not rethrown, so a failed edit does not stop the
				// grid.
				ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode), "[WebPagesAppliancesPropertyGrid][OnPropertyChanged]");
			}
		}

		/// <summary>
		/// Returns the appliance index behind the selected property, or null when the root category
		/// (id -1) is selected. A group header id is already the index.
		/// </summary>
		internal int? GetSelectedItemIndex()
		{
			int id = SelectedPropertyEnumerator.Property.Id;
			if (id == -1) return null;
			foreach (int bit in _bitArray)
			{
				if ((id & bit) == bit)
				{
					// Works only while indexes stay below the mask bit, so they cannot set it
					// themselves.
					return id - bit;
				}
			}
			return id;
		}

		/// <summary>
		/// Concrete overloaded method of BaseLine.PropertyGrids.BaseLinePropertyGrid.CheckValidity.
		/// </summary>
		/// <param name="validityCheckMode">Mode to which to operate.</param>
		/// <param name="nodeStatus">Node Status.</param>
		/// <returns>True if valid, false otherwise.</returns>
		public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			// Initialize the node status.
			nodeStatus = CurrentNodeStatus;

			// Reset if necessary.
			if (validityCheckMode == ValidityCheckModes.All)
			{
				nodeStatus.ResetAll();
			}
			else
			{
				nodeStatus.ResetDependent();
			}

			// Return.
			return true;
		}

		#endregion
	}
}
