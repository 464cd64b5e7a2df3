/*
 * Keeps conversion controls in the order they were added and finds them by Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class ConversionControls
    {
        readonly List<ConversionControl> _conversionControls;

        internal List<ConversionControl> GetConversionControls
        {
            get { return _conversionControls; }
        }

        internal ConversionControls()
        {
            _conversionControls = new List<ConversionControl>();
        }

        internal void AddConversionControl(ConversionControl conversionControl)
        {
            _conversionControls.Add(conversionControl);
        }

        internal IEnumerable<ConversionControl> GetConversionControlsById(string id)
        {
            // The filter is lazy and runs only when enumerated, so controls added before then are
            // included. Matching is exact and case-sensitive, and a control with a null Id makes
            // the enumeration throw.
            return _conversionControls.Where(c => c.Id.Equals(id));
        } 
    }
}
