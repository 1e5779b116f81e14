/*
 * Loads every AudioClip under Resources/Sounds/Neu into a static array on Awake and plays one by
 * name through a temporary GameObject that carries its own AudioSource. The static PlaySound
 * depends on some AudioController having already run Awake, because the lookup reads that shared
 * array. The string constants are clip names that the lookup compares against.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    //Button+Click+Zurueck
    public const string BTN_CLICK = "Button_Click_Normal";
    public const string BTN_PLAY = "Button_Click_Play";

    //Blend+In+Out+Kugel;
    public const string BLEND_KUGEL = "Blend_Kugel";
    public const string BLEND_RUNDE = "Blend_Runde";
    public const string BLEND_ZEIT = "Blend_Zeit";

    //Kugel+FLug+Landet+Kugel+Landet+Neben+Podest
    public const string KUGEL_FLUG = "Kugel_Flug";
    public const string KUGEL_LANDET_KUGEL = "Kugel_Landet_Kugel";
    public const string KUGEL_NEBEN_PODEST = "Kugel_Landet_Neben_Podest";

    //Turm+Stürzt
    public const string TURM_STUERZT = "Turm_Stuerzt";
    public const string TURM_WACKELT = "TURM_Wackelt";

    //Scores + High
    public const string HIGHSCORE = "Score_High";
    public const string SCORE = "Score";

    static AudioClip[] audioClips;

    private void Awake()
    {
        audioClips = Resources.LoadAll<AudioClip>("Sounds/Neu");
    }

    /// <summary>
    /// Searches linearly with an exact, case-sensitive name comparison and returns the first match,
    /// or null when no loaded clip has that name.
    /// </summary>
    static AudioClip getAudioClip(string name)
    {
        AudioClip _clip = null;

        foreach (AudioClip clip in audioClips) {
            if (clip.name.Equals(name)) {
                _clip = clip;
                break;
            }
        }

        return _clip;
    }

    public static void PlaySound(string clipName, float volume = 1.0f, float pitch = 1.0f)
    {
        AudioClip clip = getAudioClip(clipName);
        GameObject gameObject = new GameObject("Audio: " + clip.name);
        AudioSource audio = gameObject.AddComponent<AudioSource>();
        audio.clip = clip;
        audio.volume = volume;
        audio.pitch = pitch;

        audio.Play();
        // The temporary object is destroyed once clip.length seconds have passed.
        Destroy(gameObject, clip.length);
    }
}
