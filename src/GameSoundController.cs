/*
 * Singleton for in-game audio. Awake instantiates the first music prefab as a child and caches two
 * AudioSources: one on child 0 for music and one on this object for one-shot effects. The play
 * calls check GlobalData's mute flags first, while stopping and volume changes ignore them.
 */
using UnityEngine;

public class GameSoundController : MonoBehaviour
{
    //instance
    public static GameSoundController Instance
    {
        get;
        private set;
    }

    //references
    public GameObject[] gameBgms;
    public AudioClip[] commonSfx;
    public AudioClip[] skillSfx;

    private GameObject _go;
    private AudioSource _targetMusic;
    private AudioSource _sfxPlayer;

    void Awake()
    {
        Instance = this;

        LoadMusic();

        // Runs after LoadMusic so that child 0 can be the music prefab just parented.
        _targetMusic = transform.GetChild(0).GetComponent<AudioSource>();
        _sfxPlayer = transform.GetComponent<AudioSource>();
    }

    #region init

    // load music templates
    private void LoadMusic()
    {
        _go = Instantiate(gameBgms[0], Vector3.zero, Quaternion.identity) as GameObject;
        _go.transform.parent = transform;
    }
    #endregion

    #region play
    public void PlayMusic()
    {
        if (GlobalData.Instance.IsMusicMute)
            return;

        // Skipped when already playing, so repeated calls never restart the track.
        if (!_targetMusic.isPlaying)
        {
            _targetMusic.Play();
        }
    }

    public void StopMusic()
    {
        if (_targetMusic.isPlaying)
        {
            _targetMusic.Stop();
        }
    }

    public void SetMusicVolume(float volume)
    {
        _targetMusic.volume = volume;
    }
    #endregion

    #region sfx
    public void PlaySfx(AudioClip sfx, float volume = 1f)
    {
        if (GlobalData.Instance.IsSfxMute)
            return;

        _sfxPlayer.PlayOneShot(sfx, volume);
    }

    public void PlayCommonSfx(int index, float volume = 1f)
    {
        if (GlobalData.Instance.IsSfxMute)
            return;

        // Empty slots are skipped silently; an out-of-range index still throws.
        if (commonSfx[index] == null)
            return;

        _sfxPlayer.PlayOneShot(commonSfx[index], volume);
    }
    #endregion
}
