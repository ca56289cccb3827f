/*
 * Maps two toggle states straight onto the mute flags of the music controller's background and
 * effect audio sources.
 */
using UnityEngine;

public class UI_SettingDialog : UIBase
{
    public void OnBGClick(bool IsOn)
    {
        // True mutes and false unmutes, so the toggle's on state means silenced.
        if (IsOn)
        {
            MusicController.Instance.BGAudioSource.mute = true;
        }
        else
        {
            MusicController.Instance.BGAudioSource.mute = false;
        }
    }
    public void OnEffectClick(bool IsOn)
    {
        if (IsOn)
        {
            MusicController.Instance.EffectAudioSource.mute = true;
        }
        else
        {
            MusicController.Instance.EffectAudioSource.mute = false;
        }
    }
}
