using System.Collections.Generic;
using CalraVia.SdcComponent;

namespace CalraVia.SDC.Model
{
    /// <summary>
    /// A column of a step, Width pixels or percent wide. A Normal column shows its component; a
    /// Splitter column shows two components side by side with a movable splitter, each at least
    /// MinSize pixels wide, the first StartWidth pixels wide at the start.
    /// </summary>
    internal class Column
    {
        internal Column()
        {
            Configurations = new List<SDCComponentConfiguration>();
            Components = new List<SDCComponent>();
        }

        internal ColumnType Type { get; set; }

        internal WidthType WidthType { get; set; }

        internal int Width { get; set; }

        internal int MinSize { get; set; }

        internal int StartWidth { get; set; }

        /// <summary>
        /// The components' entries in the SDC XML, in order.
        /// </summary>
        internal List<SDCComponentConfiguration> Configurations { get; private set; }

        /// <summary>
        /// The components created from Configurations.
        /// </summary>
        internal List<SDCComponent> Components { get; private set; }
    }
}
