/*
 * Sound effects that can be played by type; Other is the first and therefore the default value.
 */
namespace HFramework.Audio.API
{
    public enum SfxType
    {
        Other,
        Tap,
        Locked,
        ToggleOn,
        ToggleOff,
        OpenWindow,
        CloseWindow,
        CoinRewardIntro,
        CoinRewardExplode
    }
}
