namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// An alarm item with its number (auxiliaries 1-9, zones 1-8).
    /// </summary>
    public abstract class Alarm
    {
        protected Alarm(string description, int number)
        {
            Description = description;
            Number = number.ToString();
        }

        public string Description { get; set; }

        public string Number { get; set; }
    }

    public class Auxiliary : Alarm
    {
        public Auxiliary(int number, string description) : base(description, number)
        {
        }
    }

    /// <summary>
    /// An alarm zone; SurvCameraMode "1" shows it with the surveillance camera.
    /// </summary>
    public class AlarmZone : Alarm
    {
        public AlarmZone(string description, int number) : base(description, number)
        {
            SurvCameraMode = "0";
        }

        public string SurvCameraMode { get; set; }
    }
}
