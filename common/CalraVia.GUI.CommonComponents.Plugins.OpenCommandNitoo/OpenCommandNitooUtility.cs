/*
 * Reuses the Open frame editor with an empty terminator, so Nitoo frames are read and written
 * without a trailing "##". All fields stay editable.
 */
using CalraVia.GUI.CommonComponents.Plugins.OpenFrame;

namespace CalraVia.GUI.CommonComponents.Plugins.OpenCommandNitoo
{
    /// <summary>Edits a Nitoo Open command "*WHO*WHAT*WHERE" (e.g. "*25#2*11*0#0"), which has no "##" end.</summary>
    public class OpenCommandNitooUtility : OpenFrameUtility
    {
        public OpenCommandNitooUtility(string lang, bool textId, int logLevel)
            : base(lang, textId, logLevel, false)
        {
        }

        protected override string Title
        {
            get { return "Nitoo"; }
        }

        protected override string Terminator
        {
            // With an empty end, Fields removes nothing from the frame and Edit appends nothing.
            get { return string.Empty; }
        }
    }
}
