namespace HFramework.Ads.API.Signals
{
    /// <summary>
    /// Signal of a finished fullscreen ad.
    /// </summary>
    public class OnAdCompleteSignal
    {
    }
}
