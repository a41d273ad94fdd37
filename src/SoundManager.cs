/*
 * Plays sound effects through NGUI, ignoring repeat requests for the same clip within a short
 * window, and keeps looping clips on their own AudioSources until stopped. PlaySFX marks the clip,
 * starts it, may register a loop source, then schedules SFXEndCoroutine to clear the mark. Static
 * helpers forward sounds to GameSceneSound.Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SoundManager : MonoBehaviour
{
    // Loop 类型的AudioSource
    protected Dictionary<AudioClip, AudioSource> currentLoopSFXDict = new Dictionary<AudioClip, AudioSource>();

    // SFXClip Pool 管理音效
    protected Dictionary<AudioClip, SFXClip> sfxDict = new Dictionary<AudioClip, SFXClip>();

    /// <summary>
    /// Holds clips started within the last 0.07 seconds; a repeat request in that window returns
    /// true without playing.
    /// </summary>
    protected HashSet<AudioClip> playingClipHashSet = new HashSet<AudioClip>();

    protected bool PlaySFX(AudioClip _clip, bool _loop) {
        return PlaySFX(_clip, 1f, _loop);
    }

    protected bool PlaySFX(AudioClip _clip, float _volume, bool _loop) {
        // Returns false when the SFX option is off or the clip is null.
        if (!OptionManager.Instance.SFX)
            return false;

        if (_clip == null)
            return false;

        //-------------------.
        // Pool Mode.       |
        //-------------------'
        if (playingClipHashSet.Contains(_clip))
            return true;

        SFXClip sfxClip = SFXClip.Init(_clip, _volume, _loop);

        // The mark is set before the loop branch, so the coroutine started below has one to clear
        // on every path.
        playingClipHashSet.Add(_clip);
        AudioSource tempSource = NGUITools.PlaySound(sfxClip.clip, sfxClip.volume, 1f);

        // LOOP
        if (_loop && tempSource != null && sfxClip.loop && !currentLoopSFXDict.ContainsKey(sfxClip.clip)) {
            // If the returned source holds a different clip, a new AudioSource is added to the
            // same GameObject for the loop.
            if (tempSource.clip != sfxClip.clip) {
                tempSource = tempSource.gameObject.AddComponent<AudioSource>();
            }

            tempSource.clip = sfxClip.clip;
            tempSource.loop = sfxClip.loop;
            tempSource.volume = sfxClip.volume;

            tempSource.Stop();
            tempSource.Play();
            // Each clip is registered once; later looping requests for it add no further source.
            currentLoopSFXDict.Add(sfxClip.clip, tempSource);
        }

        StartCoroutine(SFXEndCoroutine(sfxClip));

        return true;
    }

    //---------------------------------
    //  Stop
    //---------------------------------
    protected void StopLoopSFX(AudioClip _clip) {
        // Destroy removes only the AudioSource component, not its GameObject.
        if (currentLoopSFXDict.ContainsKey(_clip)) {
            AudioSource tempSource = currentLoopSFXDict[_clip];
            tempSource.Stop();
            Destroy(tempSource);
            currentLoopSFXDict.Remove(_clip);
        }
    }

    //---------------------------------
    //  Static
    //---------------------------------
    public static void PlayGameSceneSound(EGameSceneSound sound) {
        // A missing instance makes each static helper do nothing.
        GameSceneSound gameSceneSound = GameSceneSound.Instance;
        if (gameSceneSound != null) {
            gameSceneSound.PlaySound(sound);
        }
    }

    public static void PlayGameSceneSound(EGameSceneSound sound, float delay) {
        GameSceneSound gameSceneSound = GameSceneSound.Instance;
        if (gameSceneSound != null) {
            gameSceneSound.PlaySound(sound, delay);
        }
    }

    public static void PlayGameSceneSound(EGameSceneSound sound, bool loop) {
        GameSceneSound gameSceneSound = GameSceneSound.Instance;
        if (gameSceneSound != null) {
            gameSceneSound.PlaySound(sound, loop);
        }
    }

    public static void StopGameSceneSound(EGameSceneSound sound) {
        GameSceneSound gameSceneSound = GameSceneSound.Instance;
        if (gameSceneSound != null) {
            gameSceneSound.StopSound(sound);
        }
    }

    //---------------------------------
    //  Coroutine
    //---------------------------------
    IEnumerator SFXEndCoroutine(SFXClip clip) {
        // For example, two calls 0.05 s apart play once, while calls 0.1 s apart play twice.
        yield return new WaitForSeconds(0.07f);

        playingClipHashSet.Remove(clip.clip);
        clip.Release();
    }
}
