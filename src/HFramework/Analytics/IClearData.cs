/*
 * Single-method contract for an object that can clear its stored data.
 */
namespace HFramework.Analytics
{
    public interface IClearData
    {
        void ClearData();
    }
}
