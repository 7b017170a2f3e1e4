using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the background music (BGMLabel) and the sound effects (SELabel) through two
/// AudioSources. The clips load from Resources "Sound/BGM/label" and "Sound/SE/label".
/// The volumes are the ones Title and Settings save in Settings.es3 ("BGMVolume", "SEVolume").
/// One instance is expected, named "SoundManager".
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager m_I;
    public static SoundManager I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("SoundManager").GetComponent<SoundManager>();
            }
            return m_I;
        }
    }

    public static float BGM_VOLUME = 0.5f;//BGM音量 0～1
    public static float SE_VOLUME = 0.5f;//SE音量 0～1
    private float m_masterVolume = 1;//全体の音量

    private AudioSource m_bgmSource;//BGM用
    private AudioSource m_seSource;//SE用
    private AudioClip[] m_bgmClip;//BGMLabelの順
    private AudioClip[] m_seClip;//SELabelの順
    private BGMLabel m_bgmNow = BGMLabel.None;//再生中のBGM

    private void Awake()
    {
        if (!m_I) m_I = this;

        m_bgmSource = gameObject.AddComponent<AudioSource>();
        m_bgmSource.loop = true;
        m_seSource = gameObject.AddComponent<AudioSource>();

        // BGMLabel.None has no clip.
        string[] bgmNames = System.Enum.GetNames(typeof(BGMLabel));
        m_bgmClip = new AudioClip[bgmNames.Length];
        for (int i = 1; i < bgmNames.Length; i++)
        {
            m_bgmClip[i] = Resources.Load<AudioClip>("Sound/BGM/" + bgmNames[i]);
        }
        string[] seNames = System.Enum.GetNames(typeof(SELabel));
        m_seClip = new AudioClip[seNames.Length];
        for (int i = 0; i < seNames.Length; i++)
        {
            m_seClip[i] = Resources.Load<AudioClip>("Sound/SE/" + seNames[i]);
        }

        // Volumes saved by Title and Settings; the defaults stand until the first save.
        BGM_VOLUME = ES3.Load<float>("BGMVolume", "Settings.es3", BGM_VOLUME);
        SE_VOLUME = ES3.Load<float>("SEVolume", "Settings.es3", SE_VOLUME);
        ChangeVolume(m_masterVolume, BGM_VOLUME, SE_VOLUME);
    }

    /// <summary>
    /// Plays a sound effect once. _volume scales SE_VOLUME (e.g. by distance); _delay is seconds
    /// to wait before it plays.
    /// </summary>
    public void PlaySE(SELabel _label, float _volume = 1.0f, float _delay = 0.0f)
    {
        if (_delay > 0)
        {
            StartCoroutine(PlaySEDelay(_label, _volume, _delay));
            return;
        }
        m_seSource.PlayOneShot(m_seClip[(int)_label], _volume);
    }

    private IEnumerator PlaySEDelay(SELabel _label, float _volume, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        m_seSource.PlayOneShot(m_seClip[(int)_label], _volume);
    }

    /// <summary>
    /// Starts the music for _label. The same music already playing goes on without restarting;
    /// None stops the music.
    /// </summary>
    public void PlayBGM(BGMLabel _label)
    {
        if (_label == m_bgmNow && m_bgmSource.isPlaying)
        {
            return;
        }
        m_bgmNow = _label;
        m_bgmSource.Stop();
        if (_label == BGMLabel.None)
        {
            return;
        }
        m_bgmSource.clip = m_bgmClip[(int)_label];
        m_bgmSource.Play();
    }

    /// <summary>
    /// Stops the music and any sound effect that is playing.
    /// </summary>
    public void StopSound()
    {
        m_bgmSource.Stop();
        m_seSource.Stop();
        m_bgmNow = BGMLabel.None;
    }

    /// <summary>
    /// Sets the master, music and effect volumes (each 0 to 1). BGM_VOLUME and SE_VOLUME keep the
    /// new values; saving them is left to the callers.
    /// </summary>
    public void ChangeVolume(float _masterVolume, float _bgmVolume, float _seVolume)
    {
        m_masterVolume = _masterVolume;
        BGM_VOLUME = _bgmVolume;
        SE_VOLUME = _seVolume;
        m_bgmSource.volume = m_masterVolume * BGM_VOLUME;
        m_seSource.volume = m_masterVolume * SE_VOLUME;
    }
}
