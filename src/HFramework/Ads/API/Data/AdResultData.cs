namespace HFramework.Ads.API.Data
{
    /// <summary>
    /// Outcome of a fullscreen ad at a placement.
    /// </summary>
    public class AdResultData
    {
        public AdPlacement Placement { get; }
        public AdResult Result { get; }

        public AdResultData(AdPlacement placement, AdResult result)
        {
            Placement = placement;
            Result = result;
        }
    }
}
