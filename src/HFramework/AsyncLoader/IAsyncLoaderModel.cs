/*
 * Contract for showing and hiding a loader; the show overloads take a full-fade flag, a custom
 * hide duration, or both.
 */
namespace HFramework.AsyncLoader
{
    public interface IAsyncLoaderModel
    {
        void TryShow(bool fullFade, float customHideDuration);
        void TryShow(bool fullFade = false);
        void TryShow(float customHideDuration);
        void TryHide();
    }
}
