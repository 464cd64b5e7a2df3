// Stand-in for the GUIMaster module (calravia.GUIMaster): a node of a tree whose visibility the user sets.
namespace calravia.GUIMaster
{
    public class GenericTreeItem
    {
        public string Id { get; set; }
        public bool Visible { get; set; }
    }
}
