using System;
using System.Collections.Generic;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A temperature control unit with its zones, its winter and summer programs and (99-zone
    /// units) its scenarios. The lists are fields, so a grid of units shows only the Id.
    /// </summary>
    public abstract class ControlUnit
    {
        public readonly List<ControlUnitZone> Zones = new List<ControlUnitZone>();
        public readonly List<ControlUnitProgram> Programs = new List<ControlUnitProgram>();
        public readonly List<ControlUnitProgram> ScenarioPrograms = new List<ControlUnitProgram>();

        protected ControlUnit(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }

        public void AddZone(ControlUnitZone zone)
        {
            Zones.Add(zone);
        }

        /// <summary>
        /// A four-zone unit takes four consecutive addresses, so for it the address counts as used
        /// when any of address..address+3 is.
        /// </summary>
        public bool CheckIfZoneAddressUsed(int address, bool isControlUnit4Zones)
        {
            int last = isControlUnit4Zones ? address + 3 : address;
            return Zones.Exists(delegate(ControlUnitZone z)
            {
                int zoneAddress = Int32.Parse(z.Address);
                return zoneAddress >= address && zoneAddress <= last;
            });
        }

        public void AddProgram(ControlUnitProgram program)
        {
            Programs.Add(program);
        }

        /// <summary>
        /// Adds a program of the season with the lowest number not used in that season.
        /// </summary>
        public void AddProgram(string description, ControlUnitZone.TypeOfProgram type)
        {
            Programs.Add(NewProgram(Programs, description, type));
        }

        public int CountPrograms(ControlUnitZone.TypeOfProgram type)
        {
            return Programs.FindAll(delegate(ControlUnitProgram p) { return IsOf(p, type); }).Count;
        }

        public bool CheckIfProgramNumberUsed(int number, ControlUnitZone.TypeOfProgram type)
        {
            return IsNumberUsed(Programs, number, type);
        }

        public void AddScenarioProgram(ControlUnitProgram program)
        {
            ScenarioPrograms.Add(program);
        }

        public void AddScenarioProgram(string description, ControlUnitZone.TypeOfProgram type)
        {
            ScenarioPrograms.Add(NewProgram(ScenarioPrograms, description, type));
        }

        public int CountScenarioPrograms(ControlUnitZone.TypeOfProgram type)
        {
            return ScenarioPrograms.FindAll(delegate(ControlUnitProgram p) { return IsOf(p, type); }).Count;
        }

        public bool CheckIfScenarioProgramNumberUsed(int number, ControlUnitZone.TypeOfProgram type)
        {
            return IsNumberUsed(ScenarioPrograms, number, type);
        }

        private static bool IsOf(ControlUnitProgram program, ControlUnitZone.TypeOfProgram type)
        {
            return type == ControlUnitZone.TypeOfProgram.Winter ? program is ControlUnitWinterProgram : program is ControlUnitSummerProgram;
        }

        private static bool IsNumberUsed(List<ControlUnitProgram> programs, int number, ControlUnitZone.TypeOfProgram type)
        {
            return programs.Exists(delegate(ControlUnitProgram p) { return p.Number == number && IsOf(p, type); });
        }

        private static ControlUnitProgram NewProgram(List<ControlUnitProgram> programs, string description, ControlUnitZone.TypeOfProgram type)
        {
            int number = 1;
            while (IsNumberUsed(programs, number, type))
            {
                number++;
            }
            if (type == ControlUnitZone.TypeOfProgram.Winter)
            {
                return new ControlUnitWinterProgram(description, number);
            }
            return new ControlUnitSummerProgram(description, number);
        }
    }

    /// <summary>
    /// The single unit of up to 99 zones, with programs and scenarios.
    /// </summary>
    public class ControlUnit99Zones : ControlUnit
    {
        public ControlUnit99Zones(int id) : base(id)
        {
        }
    }

    /// <summary>
    /// A unit of up to four zones at consecutive addresses, with programs.
    /// </summary>
    public class ControlUnit4Zones : ControlUnit
    {
        public ControlUnit4Zones(int id) : base(id)
        {
        }
    }
}
