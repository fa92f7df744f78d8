using UnityEngine;

public static class TPSA_Utils
{
    /// <summary>
    /// Plays the clip from a temporary object at the position (under parent if given), destroyed when the clip ends.
    /// </summary>
    public static void PlaySoundAtPosition(AudioClip clip, Vector3 position, float volume, Transform parent, float distance)
    {
        if (clip == null)
        {
            return;
        }

        GameObject go = new GameObject("TPSA_Sound");
        go.transform.position = position;
        if (parent != null)
        {
            SetParentToObject(go, parent);
        }

        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.minDistance = distance;
        source.Play();

        Object.Destroy(go, clip.length);
    }

    public static void SetParentToObject(GameObject obj, Transform parent)
    {
        obj.transform.SetParent(parent);
    }
}
