/*
 * Plays background music through the AudioSource on its own GameObject, and effect clips looked up
 * by ESoundEffectType, with separate volume settings for each. The enum is cast to int to index
 * gameEffectSound, so the array order must match the enum values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    public AudioClip[] gameBgm;
    public AudioClip[] gameEffectSound;

    private AudioSource bgm;
    private float targetVolume;
    private float bgmVolume = 1;
    private float effectVolume = 1;
    private float fadeTime = 7;

    private void Awake()
    {
        if (instance == null)
        {
            // 내자신을 연결
            instance = this;
        }

        bgm = GetComponent<AudioSource>();
        bgm.loop = true;
    }

    //효과음 사운드 재생
    public void PlayEffect(AudioSource source, ESoundEffectType type)
    {
        // Stopping first cuts off whatever the source was playing; PlayOneShot then plays at the
        // source volume, here effectVolume.
        if (source.isPlaying) { source.Stop(); }
        source.volume = effectVolume;
        source.PlayOneShot(gameEffectSound[(int)type]);
    }


    public void PlayEffectFromCore(ESoundEffectType type)
    {
        // Plays on the music source, so the effect uses the BGM volume rather than effectVolume.
        bgm.PlayOneShot(gameEffectSound[(int)type]);
    }

    public AudioClip GetClip(ESoundEffectType type)
    {
        return gameEffectSound[(int)type];
    }

    public void StopBGM()
    {
        bgm.Stop();
    }

    public void ChangeEffectVolume(float v)
    {
        // Stored only; the new value applies at the next PlayEffect.
        this.effectVolume = v;
    }

    public void ChangeBGMVolume(float v)
    {
        this.bgmVolume = v;
        bgm.volume = bgmVolume;
    }

    /*
     * BGM 페이드 인/아웃 실행부
     */

    IEnumerator FadeInBGM()
    {
        // With targetVolume 1 and fadeTime 7 the volume rises by about 0.143 per second and
        // reaches full after 7 seconds, clamped at the target; it always starts from 0, and if bgm
        // is already at or above the target the loop never runs.
        float speed = targetVolume / fadeTime;
        float localVolume = 0;
        while (bgm.volume < targetVolume)
        {
            localVolume += speed * Time.deltaTime;
            bgm.volume = localVolume;
            if (bgm.volume >= targetVolume)
            {
                bgm.volume = targetVolume;
            }
            yield return true;
        }
        yield return true;
    }

    public void ChangeBGMPitch(float p)
    {
        bgm.pitch = p;
    }
}
