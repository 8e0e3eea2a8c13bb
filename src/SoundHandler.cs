/*
 * Central audio access point. Awake publishes the instance through the static Instance property.
 * The effect methods play a one-shot clip at the main camera only when Sfx is 1. PlayBGM mutes or
 * unmutes the AudioSource on this object.
 */
using UnityEngine;

public class SoundHandler : MonoBehaviour
{
    public AudioClip _audBGM;
    public AudioClip _audDiceRoll;
    public AudioClip _audDiceShake;
    public AudioClip _audTokenMove;
    public AudioClip _audBtnClick;


    static SoundHandler mInstance;

    void Awake()
    {
        // Each Awake overwrites the static reference, so with several SoundHandlers the last one
        // awakened wins. Instance is null until one has awakened.
        mInstance = this;
    }

    public static SoundHandler Instance
    {
        get { return mInstance; }
    }

    void Start()
    {
      
    }

    public void PlayBGM(bool bPlay)
    {
        // Both branches assign bPlay to mute, so the result depends only on the argument: true
        // mutes and false unmutes.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            gameObject.GetComponent<AudioSource>().mute = bPlay;
        }
        else
        {
            gameObject.GetComponent<AudioSource>().mute =bPlay;
        }
    }

    public void PlayClick()
    {
        if (PlayerPrefs.GetInt("Sfx") == 1)
        {
            // PlayClipAtPoint needs Camera.main, which is the camera tagged MainCamera.
            AudioSource.PlayClipAtPoint(_audBtnClick, Camera.main.transform.position);
        }
    }

    public void PlayDiceShake()
    {
        if (PlayerPrefs.GetInt("Sfx") == 1)
        {
            AudioSource.PlayClipAtPoint(_audDiceShake, Camera.main.transform.position);
        }
    }

    public void PlayDiceRoll()
    {
        if (PlayerPrefs.GetInt("Sfx") == 1)
        {
            AudioSource.PlayClipAtPoint(_audDiceRoll, Camera.main.transform.position);
        }
    }

    public void PlayTokenMove()
    {
        if (PlayerPrefs.GetInt("Sfx") == 1)
        {
            AudioSource.PlayClipAtPoint(_audTokenMove, Camera.main.transform.position);
        }
    }

}
