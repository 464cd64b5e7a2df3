/*
 * Holds a home-page detector's description and address; the subclasses add nothing, so the kind of
 * detector is read from the runtime class.
 */
using System;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A home-page detector with its Omz point address.
    /// </summary>
    public abstract class Detector
    {
        protected Detector(string description, string address)
        {
            // Id starts empty rather than null, so reading it before it is assigned yields an
            // empty string.
            Id = String.Empty;
            Description = description;
            Address = address;
        }

        public string Id { get; set; }

        public string Description { get; set; }

        public string Address { get; set; }
    }

    public class WindDetector : Detector
    {
        public WindDetector(string description, string address) : base(description, address)
        {
        }
    }

    public class LuxLevelDetector : Detector
    {
        public LuxLevelDetector(string description, string address) : base(description, address)
        {
        }
    }
}
