/*
 * Holds an Omz temperature-control item whose object type is stored as the enum's integer text and
 * starts as Rgb, the zero value.
 */
using System;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// An Omz temperature-control device; its object type is written as its number.
    /// </summary>
    public class TempControl : AddressedWebPageItem
    {
        public TempControl(string description) : base(description)
        {
        }

        public OmzTempControlTypes ObjectType { get; set; }

        protected override OmzAddressTypes DefaultOmzType
        {
            get { return OmzAddressTypes.Presence; }
        }

        public string GetObjectType()
        {
            return ((int)ObjectType).ToString();
        }

        public void SetObjectType(string objectType)
        {
            // Enum.Parse accepts the number written by GetObjectType or a member name; a number
            // outside the enum is cast without error.
            ObjectType = (OmzTempControlTypes)Enum.Parse(typeof(OmzTempControlTypes), objectType);
        }
    }
}
