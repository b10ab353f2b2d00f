/*
 * Plays looping background music chosen by stage type and fades between tracks. play ignores a
 * request for the type already requested, then starts a coroutine that fades the current track out
 * over 0.3 seconds before it fades in and starts the new clip over 0.5 seconds. initialize starts
 * at volume zero, so the first track fades in from silence. The volume comes from GameOption, and
 * mute is checked each time a track changes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class CBGMManager : CSubManager
{
    public AudioSource audio;

    public AudioClip bgm_normal_stage;
    public AudioClip bgm_boss_stage;
    public AudioClip bgm_event_stage;
    public AudioClip bgm_gameover;

    /// <summary>
    /// Set in play before the coroutine starts, so repeated calls during a fade are ignored.
    /// </summary>
    private CBGMManager.Type latest_type;

    public enum Type : byte
    {
        None,

        Normal_Stage,
        Boss_Stage,
        Event_Stage,
        GameOver,
    }

    public override void initialize()
    {
        audio.loop = true;
        audio.volume = 0;

        latest_type = Type.None;
    }

    /// <summary>
    /// Applies the option volume at once, without a fade.
    /// </summary>
    public void refresh()
    {
        audio.volume = GameOption.sound_bgm_volume();
    }

    public void play(CBGMManager.Type type)
    {
        if (latest_type == type)
        {
            return;
        }
        latest_type = type;

        StartCoroutine(routine_play(type));
    }
    /// <summary>
    /// When BGM is muted, no new clip is assigned and the volume stays where the fade-out left it.
    /// Type.None matches no branch, so it plays nothing.
    /// </summary>
    private IEnumerator routine_play(CBGMManager.Type type)
    {
        //Off existed BGM
        if (audio.isPlaying == true)
        {
            //volums down
            float duration = 0.3f;

            DG.Tweening.DOTween.To(
                () => audio.volume,
                x => audio.volume = x,
                0,
                duration
            );

            yield return new WaitForSeconds(duration);
        }

        //Play new BGM
        if (GameOption.is_mute_sound_bgm() == false)
        {
            //volume up
            float volume = GameOption.sound_bgm_volume();

            // The fade-in tween starts in the same frame that the new clip is assigned and played
            // just below.
            DG.Tweening.DOTween.To(
                () => audio.volume,
                x => audio.volume = x,
                volume,
                0.5f
            );

            // play
            if (type == Type.Normal_Stage)
            {
                audio.clip = bgm_normal_stage;

                audio.Play();
            }
            else if (type == Type.Boss_Stage)
            {
                audio.clip = bgm_boss_stage;

                audio.Play();
            }
            else if (type == Type.Event_Stage)
            {
                audio.clip = bgm_event_stage;

                audio.Play();
            }
            else if (type == Type.GameOver)
            {
                audio.clip = bgm_gameover;

                audio.Play();
            }
        }
    }
}
