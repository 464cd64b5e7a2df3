using System;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A web-page item with a command address. A standard item holds an Open frame such as
    /// "*1*0*23##", whose where is 23. An Omz item holds "type#number", the type being the
    /// OmzAddressTypes value, e.g. "8#12" for number 12 on light channel 2; a bare number
    /// ("12") has the item's default type.
    /// </summary>
    public abstract class AddressedWebPageItem : WebPageItem
    {
        protected AddressedWebPageItem(string description) : base(description)
        {
            Address = String.Empty;
        }

        public string Address { get; set; }

        /// <summary>
        /// The type of a bare Omz number.
        /// </summary>
        protected abstract OmzAddressTypes DefaultOmzType { get; }

        public OmzAddressTypes OmzType
        {
            get { return GetOmzType(); }
            set { SetOmzNumber(GetOmzNumber(), value); }
        }

        /// <summary>
        /// The where of the Open frame: "*1*0*23##" gives "23", a frame of fewer fields "".
        /// </summary>
        public string GetWhere()
        {
            string[] fields = Address.Split('*');
            return fields.Length > 3 ? fields[3].Replace("##", String.Empty) : String.Empty;
        }

        public string GetOmzNumber()
        {
            return Address.Substring(Address.IndexOf('#') + 1);
        }

        public OmzAddressTypes GetOmzType()
        {
            int separator = Address.IndexOf('#');
            return separator < 0 ? DefaultOmzType : (OmzAddressTypes)Int32.Parse(Address.Substring(0, separator));
        }

        public void SetOmzNumber(string number, OmzAddressTypes type)
        {
            Address = (int)type + "#" + number.Trim();
        }
    }
}
