namespace CalraVia.Core.Misc
{
    /// <summary>
    /// Makes ids for copies: each call gives the old id with the generator's next number, e.g.
    /// "p1" gives "p1_1", then "p2" gives "p2_2", so no two copies share an id.
    /// </summary>
    public class IDGenerator
    {
        private int _lastNumber;

        public string GetNextId(string oldId)
        {
            return string.Format("{0}_{1}", oldId, ++_lastNumber);
        }
    }
}
