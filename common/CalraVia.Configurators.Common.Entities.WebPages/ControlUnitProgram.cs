/*
 * Gives each control-unit program a description and a number; the season lives only in which
 * subclass is built, because ControlUnit's IsOf tells winter from summer by runtime type.
 */
namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A program (or scenario) of a control unit, numbered within its season.
    /// </summary>
    public abstract class ControlUnitProgram
    {
        protected ControlUnitProgram(string description, int number)
        {
            Description = description;
            // ControlUnit.NewProgram picks the lowest number from 1 not yet used by that season in
            // the same list, so numbers repeat across seasons.
            Number = number;
        }

        public string Description { get; set; }

        public int Number { get; set; }
    }

    public class ControlUnitWinterProgram : ControlUnitProgram
    {
        public ControlUnitWinterProgram(string description, int number) : base(description, number)
        {
        }
    }

    public class ControlUnitSummerProgram : ControlUnitProgram
    {
        public ControlUnitSummerProgram(string description, int number) : base(description, number)
        {
        }
    }
}
