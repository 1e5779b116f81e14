using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays the clips of Resources by name: one source for the music track and a growing pool of
/// sources for sounds. Nothing plays while audio is disabled or paused.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    private const string MUSIC_TRACK = "backgroundMusic";
    private const float MUSIC_VOLUME = 0.25f;

    private static AudioPlayer _instance;

    private bool _isEnable = true;
    private bool _isPaused = false;

    private AudioSource _trackSource;
    private List<AudioSource> _soundSources = new List<AudioSource>();
    private List<AudioSource> _pausedSources = new List<AudioSource>();
    private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

    #region Singleton
    /// <summary>
    /// Looked up lazily, so it already works from another object's Awake, whichever runs first.
    /// </summary>
    public static AudioPlayer Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<AudioPlayer>();
            }

            return _instance;
        }
    }
    #endregion

    #region MonoBehavior
    private void Awake()
    {
        if (_instance == null) {
            _instance = this;
        }
    }

    private void OnDestroy()
    {
        if (_instance == this) {
            _instance = null;
        }
    }
    #endregion

    /// <summary>
    /// Applies the kept "soundMuted" (1 muted, 0 sound on). The first run stores 0 and starts the
    /// music.
    /// </summary>
    public void InitializeAudioSettings()
    {
        bool muted = false;

        if (PlayerPrefs.HasKey("soundMuted")) {
            muted = Convert.ToBoolean(PlayerPrefs.GetInt("soundMuted"));
        } else {
            PlayerPrefs.SetInt("soundMuted", Convert.ToInt32(muted));
        }

        if (muted) {
            DisableAudio();
        } else {
            EnableAudio();
            PlayTrack(MUSIC_TRACK, true, MUSIC_VOLUME);
        }
    }

    public void PlaySound(string name, float volume = 1.0f)
    {
        StartSound(name, volume, false);
    }

    public void PlaySound(string name, bool loop)
    {
        StartSound(name, 1.0f, loop);
    }

    /// <summary>
    /// The track already playing is kept and only takes the new loop and volume, so it does not
    /// restart.
    /// </summary>
    public void PlayTrack(string name, bool loop, float volume)
    {
        if (!_isEnable) {
            return;
        }

        AudioClip clip = GetClip(name);
        if (clip == null) {
            return;
        }

        AudioSource source = TrackSource;
        source.loop = loop;
        source.volume = volume;

        if (source.clip == clip && source.isPlaying) {
            return;
        }

        source.Stop();
        source.clip = clip;
        source.Play();

        if (_isPaused) {
            // Held at its start until PauseAudio(false) resumes the paused sources.
            source.Pause();
            if (!_pausedSources.Contains(source)) {
                _pausedSources.Add(source);
            }
        }
    }

    /// <summary>
    /// Pausing holds every playing source; resuming continues exactly those.
    /// </summary>
    public void PauseAudio(bool pause)
    {
        if (pause == _isPaused) {
            return;
        }

        _isPaused = pause;

        if (pause) {
            foreach (AudioSource source in AllSources()) {
                if (source.isPlaying) {
                    source.Pause();
                    _pausedSources.Add(source);
                }
            }
        } else {
            foreach (AudioSource source in _pausedSources) {
                if (_isEnable) {
                    source.UnPause();
                }
            }
            _pausedSources.Clear();
        }
    }

    public void EnableAudio()
    {
        _isEnable = true;
    }

    /// <summary>
    /// Stops everything, the music included; EnableAudio does not restart it, PlayTrack does.
    /// </summary>
    public void DisableAudio()
    {
        _isEnable = false;

        foreach (AudioSource source in AllSources()) {
            source.Stop();
        }
        _pausedSources.Clear();
    }

    public bool IsSoundPlaying(string name)
    {
        AudioClip clip;
        if (!_clips.TryGetValue(name, out clip)) {
            // A clip never loaded has never played.
            return false;
        }

        foreach (AudioSource source in AllSources()) {
            if (source.clip == clip && (source.isPlaying || _pausedSources.Contains(source))) {
                return true;
            }
        }
        return false;
    }

    public bool isEnable {
        get {
            return _isEnable;
        }
    }

    #region Private Functions

    private void StartSound(string name, float volume, bool loop)
    {
        if (!_isEnable || _isPaused) {
            return;
        }

        AudioClip clip = GetClip(name);
        if (clip == null) {
            return;
        }

        AudioSource source = FreeSoundSource();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// Clips are loaded once and kept; a missing clip is reported and nothing plays.
    /// </summary>
    private AudioClip GetClip(string name)
    {
        AudioClip clip;
        if (!_clips.TryGetValue(name, out clip)) {
            clip = Resources.Load<AudioClip>(name);
            if (clip == null) {
                Debug.Log("AudioPlayer: no clip named " + name);
                return null;
            }
            _clips[name] = clip;
        }
        return clip;
    }

    /// <summary>
    /// Reuses a source that has finished; a new one is added only when all are busy.
    /// </summary>
    private AudioSource FreeSoundSource()
    {
        foreach (AudioSource source in _soundSources) {
            if (!source.isPlaying && !_pausedSources.Contains(source)) {
                return source;
            }
        }

        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        _soundSources.Add(newSource);
        return newSource;
    }

    private List<AudioSource> AllSources()
    {
        List<AudioSource> sources = new List<AudioSource>(_soundSources);
        if (_trackSource != null) {
            sources.Add(_trackSource);
        }
        return sources;
    }

    private AudioSource TrackSource {
        get {
            if (_trackSource == null) {
                _trackSource = gameObject.AddComponent<AudioSource>();
            }
            return _trackSource;
        }
    }
    #endregion
}
