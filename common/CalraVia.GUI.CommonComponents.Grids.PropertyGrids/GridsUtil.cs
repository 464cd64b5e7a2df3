using CalraVia.Core.Validation.NodeListValidation;

namespace CalraVia.GUI.CommonComponents.Grids.PropertyGrids
{
    public static class GridsUtil
    {
        /// <summary>The tag of the property id: in error with its message if the status holds one for it.</summary>
        public static BTPropertyTag GetTagFromStatus(NodeStatus nodeStatus, int id)
        {
            string message;
            return nodeStatus.TryGetError(id.ToString(), out message)
                ? new BTPropertyTag(PropertyStatusTags.PropertyError, message) : new BTPropertyTag(PropertyStatusTags.PropertyNormal);
        }

        /// <summary>The state a property's tag holds (a bare state or a BTPropertyTag); normal if none.</summary>
        public static PropertyStatusTags GetStatusFromTag(object tag)
        {
            BTPropertyTag prpTag = tag as BTPropertyTag;
            return prpTag != null ? prpTag.PrpStatus : tag is PropertyStatusTags ? (PropertyStatusTags)tag : PropertyStatusTags.PropertyNormal;
        }
    }
}
