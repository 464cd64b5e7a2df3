using System.Collections.Generic;

namespace CalraVia.SDC.Model
{
    /// <summary>
    /// A step of the SDC: a page of columns, shown as a tab or a wizard page. Index is its
    /// position in the SDC XML, from 0.
    /// </summary>
    internal class Step
    {
        internal Step(int index, string name)
        {
            Index = index;
            Name = name;
            Columns = new List<Column>();
        }

        internal int Index { get; private set; }

        /// <summary>
        /// The page name: a key of the SDC's dictionaries, or the text itself.
        /// </summary>
        internal string Name { get; private set; }

        internal List<Column> Columns { get; private set; }
    }
}
