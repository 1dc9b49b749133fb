/*
 * Singleton for menu audio that survives scene loads. Awake instantiates the UI music prefab and
 * each noise prefab as children, renaming them to their prefab names so they can be found by name.
 * It then caches the UIBgm, UIBgmCampFire and UIBgmNoise sources plus its own AudioSource for
 * effects. PlayMusic and StopMusic drive all three layers together; PlayMusic does nothing while
 * music is muted, and both PlaySFX overloads honour the effects mute.
 */
using UnityEngine;

public class UISoundController : MonoBehaviour
{
    //instance
    public static UISoundController Instance
    {
        get;
        private set;
    }

    //references
    public GameObject uiBgm;
    public GameObject[] uiBgmNoise;
    public AudioClip[] uiSfxs;

    private GameObject _go;
    private AudioSource _targetMusic;
    private AudioSource _targetCampFire;
    private AudioSource _targetNoise;
    private AudioSource _sfxPlayer;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);

        LoadMusic();

        // These lookups need uiBgm to be named UIBgm and the noise prefabs to include
        // UIBgmCampFire and UIBgmNoise.
        _targetMusic = transform.Find("UIBgm").GetComponent<AudioSource>();
        _targetCampFire = transform.Find("UIBgmCampFire").GetComponent<AudioSource>();
        _targetNoise = transform.Find("UIBgmNoise").GetComponent<AudioSource>();
        _sfxPlayer = GetComponent<AudioSource>();
    }

    #region init

    // load music templates
    private void LoadMusic()
    {
        _go = Instantiate(uiBgm, Vector3.zero, Quaternion.identity) as GameObject;
        _go.transform.parent = transform;
        _go.name = uiBgm.name;

        for (int i = 0; i < uiBgmNoise.Length; i++)
        {
            _go = Instantiate(uiBgmNoise[i], Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.parent = transform;
            _go.name = uiBgmNoise[i].name;
        }
    }
    #endregion

    #region play
    public void PlayMusic()
    {
        if (GlobalData.Instance.IsMusicMute)
            return;

        // Each layer is started only if idle, so calling again never restarts a track.
        if (!_targetMusic.isPlaying)
        {
            _targetMusic.Play();
        }

        if (!_targetCampFire.isPlaying)
        {
            _targetCampFire.Play();
        }

        if (!_targetNoise.isPlaying)
        {
            _targetNoise.Play();
        }
    }

    public void StopMusic()
    {
        if (_targetMusic.isPlaying)
        {
            _targetMusic.Stop();
        }

        if (_targetCampFire.isPlaying)
        {
            _targetCampFire.Stop();
        }

        if (_targetNoise.isPlaying)
        {
            _targetNoise.Stop();
        }
    }
    #endregion

    #region sfx
    public void PlaySFX(GlobalEnum.UISFX sound)
    {
        if (GlobalData.Instance.IsSfxMute)
            return;

        // The enum value is the index into uiSfxs, so the array order must match the enum order.
        _sfxPlayer.PlayOneShot(uiSfxs[(int)sound]);
    }
    #endregion

    public void PlaySFX(AudioClip sound)
    {
        if (GlobalData.Instance.IsSfxMute)
            return;

        _sfxPlayer.PlayOneShot(sound);
    }
}
