/*
 * Holds one entrance panel's settings as strings, and every constructor starts Level and
 * SurvCameraPresence at "0".
 */
namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// An answering-machine entrance panel: two-digit address (00-95), Level "0" private or "2"
    /// public riser, SurvCameraPresence "0"/"1".
    /// </summary>
    public class EntrancePanel
    {
        public EntrancePanel(string address)
        {
            Address = address;
            SurvCameraPresence = "0";
            Level = "0";
        }

        /// <summary>
        /// The number is padded to two digits before the string constructor runs, so 7 becomes "07"
        /// and 12 stays "12".
        /// </summary>
        public EntrancePanel(int number) : this(number.ToString().PadLeft(2, '0'))
        {
        }

        public string Address { get; set; }

        public string SurvCameraPresence { get; set; }

        public string Level { get; set; }

        public string GetAddress()
        {
            return Address;
        }
    }
}
