// Stand-in for Game Creator 2's EnablerFloat (GameCreator.Runtime.Common, not rebuilt): a float with an
// on/off switch, as an optional inspector value.
namespace GameCreator.Runtime.Common
{
    public class EnablerFloat
    {
        public bool IsEnabled { get; set; }
        public float Value { get; set; }

        public EnablerFloat(bool isEnabled, float value)
        {
            IsEnabled = isEnabled;
            Value = value;
        }
    }
}
