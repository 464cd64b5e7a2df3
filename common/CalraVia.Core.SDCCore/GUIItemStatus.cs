namespace CalraVia.Core.SDCCore
{
    /// <summary>
    /// The shown/hidden state that the host gives an item of a component, by the item's id.
    /// </summary>
    public class GUIItemStatus
    {
        public string Id { get; set; }
        public bool Visible { get; set; }
    }
}
