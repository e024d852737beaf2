// Stand-in for the analytics backend (not a real service): prints each event with its
// parameters and keeps it.
using System;
using System.Collections.Generic;

namespace HFramework.Analytics
{
    public class PrintingAnalyticsService : IAnalyticsService
    {
        public readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

        public void LogEvent(AnalyticsEvent e)
        {
            Events.Add(e);
            Console.WriteLine("analytics: " + e);
        }

        public void LogMonetizationEvent(MonetizationAnalyticsEvent e)
        {
            Console.WriteLine("analytics: monetization event");
        }
    }
}
