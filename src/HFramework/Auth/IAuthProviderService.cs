/*
 * Sign-in contract that hands a Firebase user to the success callback or calls a plain error
 * callback.
 */
using UnityEngine.Events;
using Firebase.Auth;

namespace HFramework.Auth
{
    public interface IAuthProviderService
    {
        void SignIn(UnityAction<FirebaseUser> onSuccess, UnityAction onError);
    }
}
