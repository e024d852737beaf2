// Stand-in for Firebase Authentication's user (not the real SDK); sign-in is not rebuilt.
namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string UserId { get; set; }
    }
}
