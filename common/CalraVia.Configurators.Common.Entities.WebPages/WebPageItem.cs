namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// An item shown on a web page.
    /// </summary>
    public abstract class WebPageItem
    {
        protected WebPageItem(string description)
        {
            Description = description;
        }

        public string Description { get; set; }
    }
}
