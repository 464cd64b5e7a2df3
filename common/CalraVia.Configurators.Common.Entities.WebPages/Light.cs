/*
 * Holds a light's three option codes and converts them to and from the single comma-joined type
 * text. SetType sorts each part by its numeric value alone.
 */
using System;
using System.Collections.Generic;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A light command. Dimmer ("1"-"2"), timing ("11"-"18") and blinking ("20"-"35") codes are
    /// "0" when off; the type written to the project joins the codes that are on with ','
    /// ("1,12"), or is "0" when none is.
    /// </summary>
    public class Light : AddressedWebPageItem
    {
        public Light(string description) : base(description)
        {
            Dimmer = "0";
            Timing = "0";
            Blinking = "0";
        }

        public string Dimmer { get; set; }

        public string Timing { get; set; }

        public string Blinking { get; set; }

        protected override OmzAddressTypes DefaultOmzType
        {
            get { return OmzAddressTypes.LightChl1; }
        }

        /// <summary>
        /// Because it is declared new, this hides object.GetType only through a Light reference;
        /// called through object, it still returns the runtime Type.
        /// </summary>
        public new string GetType()
        {
            List<string> codes = new List<string>();
            foreach (string code in new string[] { Dimmer, Timing, Blinking })
            {
                if (code != "0")
                {
                    codes.Add(code);
                }
            }
            return codes.Count == 0 ? "0" : String.Join(",", codes.ToArray());
        }

        public void SetType(string type)
        {
            // All three codes are reset first, so a code absent from the text ends as "0"; a part
            // that is "0" sets nothing.
            Dimmer = Timing = Blinking = "0";
            foreach (string code in type.Split(','))
            {
                // Int32.Parse allows spaces around a part, so the stored code is trimmed. For
                // example, "1, 12" sets Dimmer to "1" and Timing to "12". An empty or non-numeric
                // part throws FormatException.
                int value = Int32.Parse(code);
                if (value >= 20)
                {
                    Blinking = code.Trim();
                }
                else if (value >= 10)
                {
                    Timing = code.Trim();
                }
                else if (value > 0)
                {
                    Dimmer = code.Trim();
                }
            }
        }
    }
}
