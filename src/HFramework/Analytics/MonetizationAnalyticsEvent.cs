namespace HFramework.Analytics
{
    /// <summary>
    /// A monetization analytics event; nothing in the game sends one.
    /// </summary>
    public class MonetizationAnalyticsEvent
    {
    }
}
