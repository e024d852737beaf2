namespace HFramework.API
{
    /// <summary>
    /// One named parameter of an analytics event, an int or a string.
    /// </summary>
    public class AnalyticsParamData
    {
        public string Name { get; }
        public object Value { get; }

        public AnalyticsParamData(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public AnalyticsParamData(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
