/*
 * Possible outcomes of an ad: finished, skipped or failed.
 */
namespace HFramework.Ads.API.Data
{
    public enum AdResult
    {
        Finished,
        Skipped,
        Failed
    }
}
