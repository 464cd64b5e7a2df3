using System;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    public abstract class Scenario : WebPageItem
    {
        protected Scenario(string description) : base(description)
        {
        }
    }

    /// <summary>
    /// A scenario run by an Open frame of a scenario unit.
    /// </summary>
    public class StandardScenario : Scenario
    {
        public StandardScenario(string description) : base(description)
        {
            UnitAddress = String.Empty;
        }

        public string UnitAddress { get; set; }
    }

    /// <summary>
    /// A scenario called by its number (1 to 255, written with two digits at least), the first
    /// one until it is chosen.
    /// </summary>
    public class PPTScenario : Scenario
    {
        public PPTScenario(string description) : base(description)
        {
            Number = "01";
        }

        public string Number { get; set; }
    }
}
