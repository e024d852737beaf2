/*
 * Parameter-name constants for analytics events, so every call site uses the same key strings.
 * Each value is its constant's name in lowercase, which keeps the keys in snake_case.
 */
namespace HFramework.Analytics
{
    public static class AnalyticsParam
    {
        public const string SKU = "sku";
        public const string ID = "id";
        public const string ID_TYPE = "id_type";
        public const string SESSIONS = "sessions";
        public const string AVATAR_ID = "avatar_id";
        public const string NICKNAME = "nickname";
        /// <summary>
        /// Same string as AnalyticsValue.IDType.ONLINE, but this one is a parameter name.
        /// </summary>
        public const string ONLINE = "online";
        public const string CHIPS = "chips";
        public const string BEST_SCORE = "best_score";
        public const string TAPS = "taps";
        public const string GAMES = "games";
        public const string CHIPS_ADDED = "chips_added";
        public const string CHIPS_SPENT = "chips_spent";
        public const string GIFTS_CLAIMED = "gifts_claimed";
        public const string ADS_STATUS = "ads_status";
        public const string REWARDS = "rewards";
        public const string LEVEL = "level";
    }
}
