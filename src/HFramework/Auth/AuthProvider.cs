/*
 * String constants for the sign-in method, plus KEY, a namespaced string distinct from the three
 * method values.
 */
namespace HFramework.Auth
{
    public static class AuthProvider
    {
        public const string KEY = "HFramework.Auth.authProvider";
        
        public const string OFFLINE = "offline";
        public const string ANONYMOUS = "anonymous";
        public const string FACEBOOK = "facebook";
    }
}
