using System.Collections.Generic;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// A sub-tree copied on demand: a node with its categories and parameters, and child templates
    /// copied below it.
    /// </summary>
    internal class Template
    {
        internal Template()
        {
            ChildTemplates = new List<Template>();
        }

        internal Node Node { get; set; }
        internal string Tid { get; set; }
        internal List<Category> Categories { get; set; }
        internal List<Parameter> Parameters { get; set; }
        internal List<Template> ChildTemplates { get; private set; }

        internal void AddChildTemplate(Template template)
        {
            ChildTemplates.Add(template);
        }

        internal Category GetCategory(string cid)
        {
            return Categories.Find(c => c.Cid == cid);
        }
    }
}
