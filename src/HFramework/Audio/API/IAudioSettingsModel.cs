/*
 * Audio settings: initialization, the sfx and music flags, and switches whose save argument
 * defaults to true.
 */
namespace HFramework.Audio.API
{
    public interface IAudioSettingsModel
    {
        void Init();
        bool SfxEnabled { get; }
        bool MusicEnabled { get; }
        void SwitchSfx(bool mode, bool save = true);
        void SwitchMusic(bool mode, bool save = true);

    }
}
