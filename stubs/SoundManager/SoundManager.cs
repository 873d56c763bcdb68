// Stand-in for the SoundManager audio asset's static facade (not the real asset): no audio
// device; volumes and mutes are kept in the SM_* PlayerPrefs keys, and a played sound is logged.
using UnityEngine;

public static class SoundManager
{
    public static void PlaySound(string name)
    {
        if (PlayerPrefs.GetInt("SM_SoundMute") != 1) Debug.Log("Sound played: " + name);
    }

    public static void PlaySoundUI(string name)
    {
        PlaySound(name);
    }

    public static void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("SM_MusicVolume", volume);
    }

    public static void SetSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat("SM_SoundVolume", volume);
    }

    public static void SetMusicMuted(bool mute)
    {
        PlayerPrefs.SetInt("SM_MusicMute", mute ? 1 : 0);
    }

    public static void SetSoundMuted(bool mute)
    {
        PlayerPrefs.SetInt("SM_SoundMute", mute ? 1 : 0);
    }
}
