/*
 * Logging contract with separate entry points for general and monetization analytics events.
 */
namespace HFramework.Analytics
{
    public interface IAnalyticsService
    {
        void LogEvent(AnalyticsEvent e);
        void LogMonetizationEvent(MonetizationAnalyticsEvent e);
    }
}
