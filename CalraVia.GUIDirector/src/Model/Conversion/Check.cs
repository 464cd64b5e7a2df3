/*
 * Declares an empty conversion model class with no members or behavior.
 */
namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class Check
    {
    }
}
