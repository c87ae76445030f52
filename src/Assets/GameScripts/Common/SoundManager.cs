/*
 * Plays background music on one AudioSource on this object, and plays sound effects and voices on
 * pooled child sources. Volume and mute settings are loaded from player prefs in Awake. Public
 * static methods forward to the private instance methods of the singleton. Music either switches
 * at once through playBGM, which cancels any running fade, or fades out and back in through one
 * tracked coroutine, BGMFadeCoroutine. Effect sources are given a timed disable of the clip length
 * unless they loop; looping ones stay in LoopingSEList until StopSE stops them by clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoSingleton<SoundManager>
{
    public const float DefaultFadeDuration = 0.3f;

    /// <summary>
    /// Pool of effect sources built from the template in GenerateSESourcePool; voices draw from it
    /// too.
    /// </summary>
    private PoolSystem SESourcePool = new PoolSystem();
    private AudioClip CurrentBGM;
    private AudioSource BGMAudioSource;
    /// <summary>
    /// Looping effect sources get no timed disable, so stopSE is what stops and deactivates them.
    /// </summary>
    private List<AudioSource> LoopingSEList = new List<AudioSource>();
    /// <summary>
    /// The running BGM fade, if any. playBGM, fadeOutBGM and fadeOutFadeInBGM each stop it before
    /// acting, so an old fade does not keep writing the volume.
    /// </summary>
    private Coroutine BGMFadeCoroutine;

    #region "Volume Things"

    private float _BGMVolume = 0.4f;
    private float _SEVolume = 0.6f;
    private float _VoiceVolume = 1.0f;

    private bool _BGMMute = false;
    private bool _SEMute = false;
    private bool _VoiceMute = false;

    /// <summary>
    /// Effective volumes are the stored level, or 0 while muted; for example, BGMVolume 0.4 with
    /// BGMMute true gives 0.
    /// </summary>
    public float VolumeBGM
    {
        get { return BGMMute ? 0.0f : BGMVolume; }
    }
    public float VolumeSE
    {
        get { return SEMute ? 0.0f : SEVolume; }
    }
    public float VolumeVoice
    {
        get { return VoiceMute ? 0.0f : VoiceVolume; }
    }

    public float BGMVolume
    {
        get { return _BGMVolume; }
        // Pushes the effective volume straight to the BGM source, so BGMAudioSource must exist
        // before this setter runs; Awake creates it first.
        set
        {
            _BGMVolume = value;
            BGMAudioSource.volume = VolumeBGM;
        }
    }
    public bool BGMMute
    {
        get { return _BGMMute; }
        set
        {
            _BGMMute = value;
            BGMAudioSource.volume = VolumeBGM;
        }
    }

    /// <summary>
    /// SE and voice settings are only read when a sound starts, so a change does not reach sounds
    /// already playing.
    /// </summary>
    public float SEVolume
    {
        get { return _SEVolume; }
        set { _SEVolume = value; }
    }
    public bool SEMute
    {
        get { return _SEMute; }
        set { _SEMute = value; }
    }

    public float VoiceVolume
    {
        get { return _VoiceVolume; }
        set { _VoiceVolume = value; }
    }
    public bool VoiceMute
    {
        get { return _VoiceMute; }
        set { _VoiceMute = value; }
    }

    #endregion

    #region "Getter"

    /// <summary>
    /// Maps a numeric BGM name to an asset path. Integer division by ten picks a prefix from
    /// Constants.PathForBGMIDs, and the name is appended to it; for example, "1203" gives key 120
    /// and the result is that key's prefix followed by "1203". A name that is not an integer, a
    /// missing key or an empty prefix each yield an empty string.
    /// </summary>
    public static string GetBGMPath(string bgmName)
    {
        int bgmID = 0; 
        bool IDParseResult = int.TryParse(bgmName, out bgmID);
        if (IDParseResult)
        {
            string path = string.Empty;
            int path_id_pair = bgmID / 10;
            bool dictionaryResult = Constants.PathForBGMIDs.TryGetValue(path_id_pair, out path);
            if (dictionaryResult && !string.IsNullOrEmpty(path))
            {
                return string.Format("{0}{1}", path, bgmName);
            }            
        }
        return string.Empty;
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();

        if (IsMarkedForDestroy)
            return;

        // Reuses an AudioSource already on the object, or else adds one; this must happen before
        // the volume properties below are assigned.
        BGMAudioSource = gameObject.GetComponent<AudioSource>();
        if (BGMAudioSource == null)
            BGMAudioSource = gameObject.AddComponent<AudioSource>();

        BGMVolume = PlayerPrefsHelper.GetBGMVolume();
        BGMMute = PlayerPrefsHelper.GetBGMMute();
        SEVolume = PlayerPrefsHelper.GetSEVolume();
        SEMute = PlayerPrefsHelper.GetSEMute();
        VoiceVolume = PlayerPrefsHelper.GetVoiceVolume();
        VoiceMute = PlayerPrefsHelper.GetVoiceMute();

        GenerateSESourcePool();
    }

    /// <summary>
    /// Builds a 2D AudioSource template with an AutoDisable component as a child of this object,
    /// and hands it to the pool with a count of 5.
    /// </summary>
    private void GenerateSESourcePool()
    {
        GameObject seSource = new GameObject("SEAudioSource");
        seSource.transform.parent = transform;

        AudioSource source = seSource.AddComponent<AudioSource>();
        source.spatialBlend = 0.0f;
        seSource.AddComponent<AutoDisable>();

        SESourcePool.GeneratePoolFromPrefab(seSource, 5, transform);
    }

    private void pauseBGM()
    {
        BGMAudioSource.Pause();
    }
    private void resumeBGM()
    {
        BGMAudioSource.UnPause();
    }
    private void playBGM(AudioClip audio, bool isLoop)
    {
        // Cancels a running fade and restores the volume, since a fade leaves it anywhere between
        // 0 and the set level.
        if (BGMFadeCoroutine != null)
        {
            StopCoroutine(BGMFadeCoroutine);
            BGMFadeCoroutine = null;
            BGMAudioSource.volume = VolumeBGM;
        }

        // Requesting the clip that is already playing keeps it running instead of restarting it; a
        // paused or stopped source is started again.
        if (BGMAudioSource.isPlaying && CurrentBGM == audio)
            return;

        CurrentBGM = audio;
        BGMAudioSource.clip = audio;
        BGMAudioSource.volume = VolumeBGM;
        BGMAudioSource.loop = isLoop;
        BGMAudioSource.spatialBlend = 0.0f; // 스킬연출이 발생하여도 BGM이 3D가 되지 않도록
        BGMAudioSource.Play();
    }
    private void playBGM(string fileName, bool isLoop)
    {
        var audioName = GetBGMPath(fileName);
        AudioClip audio = AssetLoader.LoadAsset<AudioClip>(audioName);
        playBGM(audio, isLoop);
    }

    private void playSE(AudioClip se, Vector3 position, bool use3DSound, bool loop)
    {
        if (se == null)
            return;

        GameObject seObject = SESourcePool.Get();
        seObject.gameObject.SetActive(true);

        seObject.transform.position = position;

        AudioSource seAudio = seObject.GetComponent<AudioSource>();
        seAudio.clip = se;
        seAudio.volume = VolumeSE;
        seAudio.loop = loop;
        // Positioned calls use full spatial blend (3D); the rest play as 2D.
        seAudio.spatialBlend = use3DSound ? 1.0f : 0.0f;

        seAudio.Play();
        // One-shot sources are disabled after the clip length. Looping ones have any pending timed
        // disable cleared and are recorded for stopSE.
        if (!seAudio.loop)
            seObject.GetComponent<AutoDisable>().SetTimedDisable(se.length);
        else
        {
            seObject.GetComponent<AutoDisable>().StopTimedDisable();
            LoopingSEList.Add(seAudio);
        }
    }

    private void playSE(string path, Vector3 position, bool use3DSound)
    {
        AudioClip audioClip = AssetLoader.LoadAsset<AudioClip>(path);

        if (null == audioClip)
            return;

        playSE(audioClip, position, use3DSound, false);
    }

    private void stopSE(AudioClip se)
    {
        // Collects the matches first so that removing them from LoopingSEList does not disturb the
        // iteration; every looping instance of the clip is stopped.
        List<AudioSource> seSourceList = LoopingSEList.FindAll(x => x.clip == se);

        for (int i = 0; i < seSourceList.Count; ++i)
        {
            if (seSourceList[i] != null)
            {
                seSourceList[i].Stop();
                seSourceList[i].gameObject.SetActive(false);
                LoopingSEList.Remove(seSourceList[i]);
            }
        }
    }

    private void playVoice(AudioClip se)
    {
        if (null == se)
        {
            return;
        }

        // Voices share the effect pool but use the voice volume and always play 2D; they are
        // disabled after the clip length.
        GameObject seObject = SESourcePool.Get();
        if (null == seObject)
        {
            return;
        }
        seObject.gameObject.SetActive(true);

        AudioSource seAudio = seObject.GetComponent<AudioSource>();
        if (null == seAudio)
        {
            return;
        }

        seAudio.clip = se;
        seAudio.volume = VolumeVoice;
        seAudio.spatialBlend = 0.0f;

        seAudio.Play();
        seObject.GetComponent<AutoDisable>().SetTimedDisable(se.length);
    }

    private void playVoice(string path)
    {
        AudioClip audioClip = AssetLoader.LoadAsset<AudioClip>(path);

        if (null == audioClip)
            return;

        playVoice(audioClip);
    }


    private void stopBGM()
    {
        BGMAudioSource.Stop();
    }

    #region "Fade BGM"

    private void fadeOutBGM(float fadeDuration)
    {
        if (BGMFadeCoroutine != null)
            StopCoroutine(BGMFadeCoroutine);
        BGMFadeCoroutine = StartCoroutine(SoundFadeOut(fadeDuration));
    }

    /// <summary>
    /// Skips when the requested clip is already playing, so repeated calls do not restart the
    /// music.
    /// </summary>
    private void fadeOutFadeInBGM(AudioClip bgm, bool isLoop = true, float fadeTime = DefaultFadeDuration)
    {
        if (BGMAudioSource.isPlaying && CurrentBGM == bgm)
        {
            return;
        }

        if (BGMFadeCoroutine != null)
            StopCoroutine(BGMFadeCoroutine);
        BGMFadeCoroutine = StartCoroutine(SoundFadeOutFadeIn(bgm, isLoop, fadeTime));
    }

    #endregion

    #region "Static Methods"

    public static void PlayBGM(string fileName, bool isLoop = true)
    {
        SoundManager.GetInstance.playBGM(fileName, isLoop);
    }

    public static void PlayBGM(AudioClip bgm, bool isLoop = true)
    {
        SoundManager.GetInstance.playBGM(bgm, isLoop);
    }

    public static void PlaySE(string path)
    {
        SoundManager.GetInstance.playSE(path, Vector3.zero, false);
    }

    public static void PlaySE(AudioClip se)
    {
        SoundManager.GetInstance.playSE(se, Vector3.zero, false, false);
    }

    public static void PlaySE(AudioClip se, bool loop)
    {
        SoundManager.GetInstance.playSE(se, Vector3.zero, false, loop);
    }

    /// <summary>
    /// Calls that pass a position play in 3D; the overloads without one play in 2D at the world
    /// origin.
    /// </summary>
    public static void PlaySE(AudioClip se, Vector3 position)
    {
        SoundManager.GetInstance.playSE(se, position, true, false);
    }

    public static void PlaySE(string path, Vector3 position)
    {
        SoundManager.GetInstance.playSE(path, position, true);
    }

    public static void StopSE(AudioClip se)
    {
        SoundManager.GetInstance.stopSE(se);
    }

    public static void PlayVoice(string path)
    {
        SoundManager.GetInstance.playVoice(path);
    }

    public static void PlayVoice(AudioClip se)
    {
        SoundManager.GetInstance.playVoice(se);
    }

    public static void StopBGM()
    {
        SoundManager.GetInstance.stopBGM();
    }

    public static void PauseBGM()
    {
        SoundManager.GetInstance.pauseBGM();
    }
    public static void ResumeBGM()
    {
        SoundManager.GetInstance.resumeBGM();
    }
    /// <summary>
    /// Replays the last clip with looping on. playBGM skips the call while that clip is still
    /// playing, so this only acts after a stop or pause.
    /// </summary>
    public static void RestartBGM()
    {
        if (SoundManager.GetInstance.CurrentBGM == null)
            return;

        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.CurrentBGM, true);
    }

    public static void FadeOutBGM(float fadeTime = DefaultFadeDuration)
    {
        SoundManager.GetInstance.fadeOutBGM(fadeTime);
    }

    private IEnumerator SoundFadeOut(float fadeDuration)
    {
        // Fades from the source's current volume down to 0 in real time, unaffected by
        // Time.timeScale, then stops playback. Halfway through a 0.3 s fade from 0.4, the volume
        // is 0.2. The stored BGMVolume is untouched, and the next playBGM restores the source
        // volume from it.
        float currentTime = Time.realtimeSinceStartup;
        float baseVolume = BGMAudioSource.volume;

        while (Time.realtimeSinceStartup - currentTime < fadeDuration)
        {
            float elapsedTime = Time.realtimeSinceStartup - currentTime; ;
            BGMAudioSource.volume = Mathf.Lerp(baseVolume, 0.0f, elapsedTime / fadeDuration);
            yield return 0;
        }

        stopBGM();
    }

    public static void FadeOutFadeInBGM(AudioClip bgm, bool isLoop = true, float fadeTime = DefaultFadeDuration)
    {
        SoundManager.GetInstance.fadeOutFadeInBGM(bgm, isLoop, fadeTime);
    }

    /// <summary>
    /// Resolves the name through GetBGMPath, as PlayBGM does, before fading.
    /// </summary>
    public static void FadeOutFadeInBGM(string fileName, bool isLoop = true, float fadeTime = DefaultFadeDuration)
    {
        var audioName = GetBGMPath(fileName);
        AudioClip audio = AssetLoader.LoadAsset<AudioClip>(audioName);
        FadeOutFadeInBGM(audio, isLoop, fadeTime);
    }

    private IEnumerator SoundFadeOutFadeIn(AudioClip bgm, bool isLoop, float fadeTime)
    {
        // The fade-out and the fade-in each take fadeTime, so a switch at the default 0.3 lasts
        // about 0.6 s of real time.
        float currentTime = Time.realtimeSinceStartup;
        float baseVolume = BGMAudioSource.volume;

        while (Time.realtimeSinceStartup - currentTime < fadeTime)
        {
            float elapsedTime = Time.realtimeSinceStartup - currentTime; ;
            BGMAudioSource.volume = Mathf.Lerp(baseVolume, 0.0f, elapsedTime / fadeTime);
            yield return 0;
        }

        stopBGM();

        // fadeIn
        CurrentBGM = bgm;
        BGMAudioSource.clip = bgm;
        BGMAudioSource.volume = 0.0f;
        BGMAudioSource.loop = isLoop;
        BGMAudioSource.Play();

        currentTime = Time.realtimeSinceStartup;
        // The fade-in target is read from VolumeBGM at this point, so a mute set earlier gives a
        // silent fade. Volume changes made during the fade-in are overwritten by the next step.
        baseVolume = VolumeBGM;

        while (Time.realtimeSinceStartup - currentTime < fadeTime)
        {
            float elapsedTime = Time.realtimeSinceStartup - currentTime; ;
            BGMAudioSource.volume = Mathf.Lerp(0.0f, baseVolume, elapsedTime / fadeTime);
            yield return 0;
        }
    }

    #endregion
}
