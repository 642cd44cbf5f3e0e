// Stand-in for the SoundManager audio package: volume levels and one-shot sound effects played through a temporary AudioSource.
using UnityEngine;

public enum SoundDuckingSetting { DoNotDuck }

public static class SoundManager
{
    private static float music = 1f, sfx = 1f;

    static SoundManager()
    {
        Engine.OnReset += () => music = sfx = 1f;
    }

    public static float GetVolumeMusic() { return music; }
    public static void SetVolumeMusic(float volume) { music = volume; }
    public static float GetVolumeSFX() { return sfx; }
    public static void SetVolumeSFX(float volume) { sfx = volume; }

    // singleton, delay and the ducking arguments are accepted but have no effect here.
    public static void PlaySFX(AudioClip clip, bool singleton, float delay, float volume, float pitch, Vector3 location,
            Transform parent = null, SoundDuckingSetting ducking = SoundDuckingSetting.DoNotDuck, float duckStart = 0f, float duckEnd = 1f)
    {
        var go = new GameObject("SFX");
        go.transform.position = location;
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
        Object.Destroy(go, 0.5f);
    }
}
