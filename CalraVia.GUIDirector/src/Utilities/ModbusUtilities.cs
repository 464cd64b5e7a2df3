using System.Collections.Generic;
using System.Linq;
using calravia.GUIMaster;
using CalraVia.Core.SDCCore;

namespace CalraVia.GUIDirector.Utilities
{
    internal static class ModbusUtilities
    {
        /// <summary>The shown/hidden state of each Modbus node, for the SDC's items of the same id.</summary>
        internal static List<GUIItemStatus> GetTreeNodeStatus(List<GenericTreeItem> nodes)
        {
            return nodes.Select(node => new GUIItemStatus { Id = node.Id, Visible = node.Visible }).ToList();
        }
    }
}
