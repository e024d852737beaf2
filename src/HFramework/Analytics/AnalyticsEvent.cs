using HFramework.API;

namespace HFramework.Analytics
{
    /// <summary>
    /// An analytics event with its parameters.
    /// </summary>
    public class AnalyticsEvent
    {
        public string Name { get; }
        public AnalyticsParamData[] Params { get; }

        public AnalyticsEvent(string name, AnalyticsParamData[] parameters)
        {
            Name = name;
            Params = parameters;
        }

        public override string ToString()
        {
            return Name + string.Concat(System.Array.ConvertAll(Params, p => " " + p.Name + "=" + p.Value));
        }
    }
}
