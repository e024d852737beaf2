/*
 * Supplies a user identifier string for analytics code.
 */
namespace HFramework.Analytics
{
    public interface IAnalyticsUserID
    {
        string UserId { get; }
    }
}
