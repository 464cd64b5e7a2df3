using System;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A video-door-entry camera. Address is its two-digit number (00-95) and Level its riser:
    /// "2" public, "" private. The project stores the camera as the Open frame "*7*0*4LAA##"
    /// (L the level digit, 0 for private; AA the address); gate and staircase-light commands
    /// use the same where with WHO 8 (19 open gate, 21 light on, 22 light off).
    /// </summary>
    public class Camera
    {
        public Camera(string description, string address)
        {
            Init(description);
            string where = address.Split('*')[3].Replace("##", String.Empty);
            Level = where[1] == '0' ? String.Empty : where.Substring(1, 1);
            Address = where.Substring(2);
        }

        public Camera(string description, int number)
        {
            Init(description);
            Level = String.Empty;
            Address = number.ToString().PadLeft(2, '0');
        }

        public string Description { get; set; }

        public string Address { get; set; }

        public string Brightness { get; set; }

        public string Contrast { get; set; }

        public string Color { get; set; }

        public string Quality { get; set; }

        public string StaircaseLightPresence { get; set; }

        public string OpenGate { get; set; }

        public string Level { get; set; }

        public string GetAddress()
        {
            return "*7*0*" + GetWhere() + "##";
        }

        public string GetOpenGateAddress()
        {
            return "*8*19*" + GetWhere() + "##";
        }

        public string GetStaircaseLightPresenceOnAddress()
        {
            return "*8*21*" + GetWhere() + "##";
        }

        public string GetStaircaseLightPresenceOffAddress()
        {
            return "*8*22*" + GetWhere() + "##";
        }

        private string GetWhere()
        {
            return "4" + (Level == String.Empty ? "0" : Level) + Address;
        }

        private void Init(string description)
        {
            Description = description;
            Brightness = Contrast = Color = Quality = "50";
            StaircaseLightPresence = OpenGate = "0";
        }
    }

    /// <summary>
    /// An Omz camera shown from its URL (Address).
    /// </summary>
    public class OmzCamera : WebPageItem
    {
        public OmzCamera(string description) : base(description)
        {
            Address = String.Empty;
        }

        public string Address { get; set; }
    }
}
