/*
 * Identifies the placement passed to ad readiness, show, enable and banner calls.
 */
namespace HFramework.Ads.API.Data
{
    public enum AdPlacement
    {
        Default,
        Continue,
        Currency,
        Custom,
        Death,
        Restart,
        Banner,
        FreeLetter,
        SpeedUpWordTimer
    }
}
