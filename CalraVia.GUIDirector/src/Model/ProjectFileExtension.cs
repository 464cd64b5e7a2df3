/*
 * Holds one project file extension's Id, Name and Password strings.
 */
namespace CalraVia.GUIDirector.Model
{
    internal class ProjectFileExtension
    {
        internal string Id { get; set; }
        internal string Name { get; set; }
        internal string Password { get; set; }
    }
}
