namespace CalraVia.Core.Validation.ProjectsValidity
{
    /// <summary>
    /// One fault found in a project: where it is (the XPath of the value) and what is wrong.
    /// </summary>
    public class ValidityItem
    {
        public ValidityItem(string absolutePath, string itemValidityDescription)
        {
            AbsolutePath = absolutePath;
            ItemValidityDescription = itemValidityDescription;
        }

        public string AbsolutePath { get; private set; }
        public string ItemValidityDescription { get; private set; }
    }
}
