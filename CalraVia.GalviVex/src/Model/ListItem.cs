using CalraVia.GalviVex.Localization;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// An entry of a list: the text shown, the value stored, and for tag lists the tag whose
    /// localized text is shown.
    /// </summary>
    internal class ListItem
    {
        internal ListItem(string text, string tag, string value, bool isTag, string img)
        {
            Text = text;
            Tag = tag;
            Value = value;
            IsTag = isTag;
            Img = img;
        }

        internal ListItem(string tag, string value, bool isTag, string img)
            : this(isTag ? Localize.GetString(tag) : tag, tag, value, isTag, img)
        {
        }

        internal string Text { get; set; }
        internal string Tag { get; private set; }
        internal string Value { get; private set; }
        internal bool IsTag { get; private set; }
        internal string Img { get; private set; }
    }

    /// <summary>
    /// The editor-scenario project a parameter opens, and its script file.
    /// </summary>
    internal class EditorScenarioInfo
    {
        internal EditorScenarioInfo(string projectName, string scriptFile = "tiwebscript.osj")
        {
            ProjectName = projectName;
            ScriptFile = scriptFile;
        }

        internal string ProjectName { get; private set; }
        internal string ScriptFile { get; private set; }
    }
}
