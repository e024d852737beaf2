/*
 * Constant strings used as analytics parameter values, grouped in nested classes for game state,
 * redirect link type, letter-game state and ID type, plus a NULL marker.
 */
namespace HFramework.Analytics
{
    public static class AnalyticsValue
    {
        /// <summary>
        /// Holds the literal text NULL, not a null reference.
        /// </summary>
        public const string NULL = "NULL";

        public static class GameState
        {
            public const string MENU = "menu";
            public const string PAUSE = "pause";
            public const string GAME_END = "game_end";
        }
        
        public static class RedirectLinkType
        {
            public const string MORE_RALRENOR = "more_ralrenor";
            public const string FACEBOOK_RALRENOR = "facebook_ralrenor";
        }
        
        public static class LetterGameState
        {
            public const string LETTERS_TIMER = "letters_timer";
        }
        
        /// <summary>
        /// These values share their strings with some AnalyticsParam and AuthProvider constants,
        /// for example "online" and "offline".
        /// </summary>
        public static class IDType
        {
            public const string OFFLINE = "offline";
            public const string ONLINE = "online";
            public const string FACEBOOK = "facebook";
        }
    }
}
