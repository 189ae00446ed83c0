// Stand-in for OsmSharp's Meter unit with the members this project calls.
namespace OsmSharp.Units
{
    public class Meter
    {
        public Meter(double value)
        {
            this.Value = value;
        }

        public double Value { get; private set; }
    }
}
