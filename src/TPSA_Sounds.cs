/*
 * Awake publishes the component through the static Instance, and both public pickers draw from
 * their arrays through selectRandom.
 */
using UnityEngine;

/// <summary>
/// The impact sounds, a random clip per call; hit sounds by surface tag as TPSA_HitParticle.
/// </summary>
public class TPSA_Sounds : MonoBehaviour
{
    public static TPSA_Sounds Instance;

    public AudioClip[] FxAudios;
    public AudioClip[] MetalAudios;
    public AudioClip[] BodyAudios;
    public AudioClip[] WaterAudios;
    public AudioClip[] ConcreteAudios;
    public AudioClip[] BoxAudios;
    public AudioClip[] WoodAudios;

    void Awake()
    {
        // A later TPSA_Sounds overwrites Instance, and callers see null before any Awake has run.
        Instance = this;
    }

    public AudioClip SelectRandomFxAudio()
    {
        return selectRandom(FxAudios);
    }

    public AudioClip SelectHitAudio(string HitTag)
    {
        AudioClip[] clips = null;

        // Tags match exactly, case included, and any tag not listed leaves clips null, so the
        // result is null. For example, "Carpet" shares BoxAudios with "Box".
        switch (HitTag)
        {
            case "Concrete":
                clips = ConcreteAudios;
                break;

            case "Body":
            case "Enemy":
                clips = BodyAudios;
                break;

            case "Water":
            case "Wet":
                clips = WaterAudios;
                break;

            case "Box":
            case "Carpet":
                clips = BoxAudios;
                break;

            case "Metal":
                clips = MetalAudios;
                break;

            case "Wood":
                clips = WoodAudios;
                break;
        }

        return selectRandom(clips);
    }

    private AudioClip selectRandom(AudioClip[] clips)
    {
        // Null or empty arrays give a null clip rather than an exception, and
        // TPSA_Utils.PlaySoundAtPosition returns early on a null clip.
        if (clips == null || clips.Length == 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes its maximum, so with 3 clips the index is 0, 1
        // or 2.
        return clips[Random.Range(0, clips.Length)];
    }
}
