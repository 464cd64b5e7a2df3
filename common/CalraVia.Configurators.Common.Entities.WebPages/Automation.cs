namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// An automation command (point-to-point Open frame "*2*0*n", or an Omz address).
    /// </summary>
    public class Automation : AddressedWebPageItem
    {
        public Automation(string description) : base(description)
        {
        }

        protected override OmzAddressTypes DefaultOmzType
        {
            get { return OmzAddressTypes.fixedAddress; }
        }
    }
}
