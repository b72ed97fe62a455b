/*
 * Keeps one persistent audio controller with three sources: background music, sound effects and
 * voice clips. Each can be played by clip or by index into its clip array. The music and sound
 * on/off flags are saved in PlayerPrefs and checked by every Play call, though the clip is still
 * assigned while a flag is off. A voice clip can duck the music: SetVolumBGMTime records a shared
 * end time and starts one coroutine that lowers the volume, waits until that end time passes, then
 * restores the earlier volume. Later voice calls and StopCV only move that end time.
 */
using System.Collections;
using UnityEngine;
using _util;
using _table;

public class SoundManager : MonoBehaviour
{
    public AudioListener _listen;

    public AudioSource _audioBGM;
    public AudioSource _audioSE;
    public AudioSource _audioCV;
    /// <summary>
    /// Clips reached through the int overloads of PlayBGM, PlaySE and PlayCV; an index outside an
    /// array throws, while a null slot only logs.
    /// </summary>
    public AudioClip[] _musicCollect;
    public AudioClip[] _seCollect;
    public AudioClip[] _cvCollect;

    static private SoundManager instance = null;
    /// <summary>
    /// Uses the instance already in the scene if there is one, otherwise creates one from the
    /// prefab at Resources/Prefabs/SoundManager.
    /// </summary>
    static public SoundManager ShareInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SoundManager>();
            }

            if (instance == null)
            {
                GameObject pobj = (GameObject)Resources.Load("Prefabs/SoundManager", typeof(GameObject));
                instance = ((GameObject)Instantiate(pobj)).GetComponent<SoundManager>();
            }

            return instance;
        }
    }

    public bool enableBGM
    {   
        // With no saved key the flag reads as true; it is stored as 1 or 0.
        get { return (PlayerPrefs.HasKey("enableBGM") ) ?  PlayerPrefs.GetInt("enableBGM") > 0 : true;}
        set{
            // Saving and applying happen together, so turning music back on resumes it from the
            // position StopBGM recorded.
            PlayerPrefs.SetInt("enableBGM",  ((value) ? 1 : 0 ) );
            if(value)
            {
                PlayBGM();
            }
            else
            {
                StopBGM();
            }
        }
    }

    public bool enableSound
    {   
        get { return (PlayerPrefs.HasKey("enableSound") ) ?  PlayerPrefs.GetInt("enableSound") > 0 : true;}
        set{
            PlayerPrefs.SetInt("enableSound",  ((value) ? 1 : 0 ) );
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Keeps the first instance alive across scene loads and destroys the whole GameObject of
        // any later copy, so ShareInstance and scene objects share one manager.
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public float volumeBGM
    {
        get
        {
            return (_audioBGM != null) ? _audioBGM.volume : 0f;
        }

        set
        {
            if (_audioBGM != null)
            {
                _audioBGM.volume = value;
            }
        }
    }
    /// <summary>
    /// End time of the current music duck; 0 means no duck coroutine is running, and the coroutine
    /// sets it back to 0 when it finishes.
    /// </summary>
    float endtime = 0f;
    public void SetVolumBGMTime(float volume, float time)
    {
        // Nothing is ducked while music is not playing.
        if (!isPlayBGM) return;

        if (endtime == 0)
        {
            StartCoroutine(coroutineVolumBGM(volume));
            endtime = UnityEngine.Time.time + time;
        }
        else
        {
            // A running duck is only ever lengthened: a 2 s clip at time 10 sets 12, a 3 s clip at
            // 11 moves it to 14, and a 1 s clip at 11 leaves it at 12.
            if (endtime < UnityEngine.Time.time + time)
            {
                endtime = UnityEngine.Time.time + time;
            }
        }
    }

    IEnumerator coroutineVolumBGM(float volume)
    {
        int step = 0;
        // sv is the volume before ducking, which step 2 restores.
        float sv = this.volumeBGM;
        this.volumeBGM = volume;
        float st = UnityEngine.Time.time;
        float et = st + 0.3f;

        while (step < 3)
        {
            if (step == 0)
            {
                st = UnityEngine.Time.time;
                et = st + 0.3f;
                float startvolume = this.volumeBGM;
                while (et >= UnityEngine.Time.time)
                {
                    // For 0.3 s the volume is set each frame from _Util.Liner with the elapsed
                    // time, start volume and target; the call after the loop sets it once more for
                    // the moment the loop ended.
                    this.volumeBGM = _Util.Liner(st, et, UnityEngine.Time.time, startvolume, volume);
                    yield return null;
                }
                this.volumeBGM = _Util.Liner(st, et, UnityEngine.Time.time, startvolume, volume);
                step = 1;
            }

            if (step == 1)
            {
                // Holds until the shared endtime passes; SetVolumBGMTime may push it later and
                // StopCV may pull it back to now.
                while (endtime > UnityEngine.Time.time)
                {
                    yield return null;
                }
                step = 2;
            }

            if (step == 2)
            {
                st = UnityEngine.Time.time;
                et = st + 0.3f;
                float startvolume = this.volumeBGM;
                while (et >= UnityEngine.Time.time)
                {
                    this.volumeBGM = _Util.Liner(st, et, UnityEngine.Time.time, startvolume, sv);

                    // If endtime moves into the future during the restore, control returns to step
                    // 0 and ducks again instead of finishing.
                    if (endtime > UnityEngine.Time.time)
                    {
                        step = 0;
                        break;
                    }
                    yield return null;
                }
                this.volumeBGM = _Util.Liner(st, et, UnityEngine.Time.time, startvolume, sv);
                if (step == 2) step = 3;
            }
        }

        // Clearing endtime lets the next SetVolumBGMTime start a fresh coroutine.
        endtime = 0;
    }

    public bool isPlayBGM
    {
        get { return _audioBGM.isPlaying; }
    }

    public AudioClip AudioClipBGM
    {
        get { return _audioBGM.clip; }
    }

    /// <summary>
    /// Playback position saved by StopBGM and reused by the parameterless PlayBGM.
    /// </summary>
    float playtime = 0;

    public void StopBGM()
    {
        if (_audioBGM.isPlaying)
        {
            playtime = _audioBGM.time;
            _audioBGM.Stop();
        }
    }

    public void PlayBGM()
    {
        if (!_audioBGM.isPlaying)
        {
            _audioBGM.time = playtime;
            if(enableBGM) _audioBGM.Play();
        }
    }

    public void PlayBGM(int index)
    {
        PlayBGM(index, true);
    }

    public void PlayBGM(int index, bool loop)
    {
        if (_musicCollect[index] != null)
        {
            PlayBGM(_musicCollect[index], loop);
        }
        else
        {
            Debug.Log("This index NULL ");
        }
    }

    public float PlayBGM(AudioClip clip)
    {
        return PlayBGM(clip, true);
    }

    public float PlayBGM(AudioClip clip, bool loop)
    {
        if (clip == null)
        {
            StopBGM();
            return 0.0f;
        }

        // A clip with the same name that is already playing is left running, so repeated calls do
        // not restart the music, and loop only changes when a clip starts; the length is returned
        // either way.
        if (!_audioBGM.isPlaying || _audioBGM.clip.name != clip.name)
        {
            _audioBGM.clip = clip;
            _audioBGM.loop = loop;
            if(enableBGM) _audioBGM.Play();
        }
        
        return clip.length;
    }

    public float PlaySE(int index)
    {
        // wttime stays 0 for a null slot; otherwise it is the clip length, returned even when
        // sound is disabled.
        float wttime = 0f;
        if (_seCollect[index] != null)
        {
            wttime = _seCollect[index].length;
            _audioSE.clip = _seCollect[index];
            if(enableSound) _audioSE.Play();
        }
        else
        {
            Debug.Log("This index NULL ");
        }
        return wttime;
    }

    public float PlaySE(AudioClip clip)
    {
        StopSE();
        _audioSE.clip = clip;
        if(enableSound) _audioSE.Play();
        return clip.length;
    }

    public void StopSE()
    {
        if (_audioSE.isPlaying)
        {
            _audioSE.Stop();
        }
    }

    public AudioClip AudioClipCV
    {
        get { return _audioCV.clip; }
    }

    public float PlayCV(int index)
    {
        return PlayCV(index, true);
    }

    public float PlayCV(int index, bool bvolum)
    {
        float wttime = 0f;
        if (_cvCollect[index] != null)
        {
            wttime = _cvCollect[index].length;
            _audioCV.clip = _cvCollect[index];
            if (enableSound)
            {
                _audioCV.Play();
                if (bvolum)
                {
                    // Ducks the music to 0.1 for the length of the voice clip, and only when sound
                    // is enabled.
                    SetVolumBGMTime(0.1f, _audioCV.clip.length);
                }
            }
        }
        else
        {
            Debug.Log("This index NULL ");
        }
        return wttime;
    }

    public float PlayCV(AudioClip clip)
    {
        return PlayCV(clip, true);
    }

    public float PlayCV(AudioClip clip, bool bvolum)
    {
        if (clip == null)
        {
            StopCV();
            return 0.0f;
        }

        _audioCV.clip = clip;
        if (enableSound)
        {
            _audioCV.Play();

            if (bvolum)
            {
                SetVolumBGMTime(0.1f, clip.length);
            }
        }
        return clip.length;
    }

    public void StopCV()
    {
        if (_audioCV.isPlaying)
        {
            _audioCV.Stop();
        }

        // Pulling endtime back to now ends the coroutine's wait, so the music volume is restored
        // over the next 0.3 s.
        if (endtime > UnityEngine.Time.time) endtime = UnityEngine.Time.time;
    }

    public bool AuidoStateToggle()
    {
        if (!_listen.enabled)
        {
            _listen.enabled = true;
        }
        else
        {
            _listen.enabled = false;
        }
        // Returns the listener's new state after the flip.
        return _listen.enabled;
    }

}
