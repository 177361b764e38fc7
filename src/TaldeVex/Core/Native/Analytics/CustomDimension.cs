namespace TaldeVex.Core.Native.Analytics
{
    /// <summary>
    /// A custom dimension value sent along with an analytics event or view.
    /// </summary>
    public class CustomDimension
    {
        public CustomDimension(CustomDimensionType type, string value)
        {
            Type = type;
            Value = value;
        }

        public CustomDimensionType Type { get; private set; }
        public string Value { get; private set; }
    }
}
