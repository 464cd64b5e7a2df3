namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// What the user may do to a grid's rows and pages. Limits not given do not limit.
    /// </summary>
    internal class Editing
    {
        internal Editing()
        {
            MaxItems = int.MaxValue;
            MaxPages = int.MaxValue;
        }

        internal bool IsItemManagerVisible { get; set; }
        internal bool AddOrRemoveItem { get; set; }
        internal int MaxItems { get; set; }
        internal int MaxPages { get; set; }
        internal int MinPages { get; set; }
        /// <summary>
        /// Null when the rows are not split into tab pages.
        /// </summary>
        internal TabPagesEditing TabPages { get; set; }

        internal bool ManageTabs
        {
            get { return TabPages != null; }
        }
    }

    internal class TabPagesEditing
    {
        internal TabPagesEditing()
        {
            MaxItemsInPage = int.MaxValue;
        }

        internal bool AllowDragDrop { get; set; }
        internal bool AllowRename { get; set; }
        internal int MinItemsInPage { get; set; }
        internal int MaxItemsInPage { get; set; }
    }

    /// <summary>
    /// A tab page of a grid; Order is its place among the pages, from 1.
    /// </summary>
    internal class PMTabPage
    {
        internal PMTabPage(int id, string name, int order)
        {
            Id = id;
            Name = name;
            Order = order;
        }

        internal int Id { get; private set; }
        internal string Name { get; set; }
        internal int Order { get; set; }
    }
}
