/*
 * Plays named sound effects through static calls. Awake turns the inspector list into a
 * name-to-clip dictionary. Each play spawns a throwaway object with its own AudioSource at the
 * main camera's position, which removes itself after the clip.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class AudioClipWithName
{

    public string name;
    public AudioClip clip;

}

[Serializable]
public class AudioClipDic
{
    public List<AudioClipWithName> dic = new List<AudioClipWithName>();

    /// <summary>
    /// Dictionary.Add throws on a repeated or null name, so every name in the list must be unique
    /// and set.
    /// </summary>
    public Dictionary<string, AudioClip> GetDictionary()
    {
        Dictionary<string, AudioClip> d = new Dictionary<string, AudioClip>();

        foreach (var item in dic)
        {
            d.Add(item.name, item.clip);
        }

        return d;
    }
}
public class AudioManager : MonoBehaviour
{

    [SerializeField] AudioClipDic audioClips;
    public Dictionary<string, AudioClip> audioClipsDic;

    public static AudioManager audioManager;
    

    void Awake()
    {
        audioManager = this;
        audioClipsDic = audioClips.GetDictionary();
    }

   
    public static void PlayClip(string clipName)
    {
        PlayClip(clipName, 1, 1,0);
    }

    public static void PlayClip(string clipName, float vol )
    {
        PlayClip(clipName, vol, 1,0);
    }

    /// <summary>
    /// Does nothing before an AudioManager has woken or when the name is unknown. Pitch 1 with
    /// pitchRandomnes 0.05 gives a pitch between 0.95 and 1.05.
    /// </summary>
    public static void PlayClip(string clipName, float vol, float pitch , float pitchRandomnes)
    {
        if(audioManager == null)
        {
            return;
        }

        if (!audioManager.audioClipsDic.ContainsKey(clipName))
        {
            return;
        }


        PlayClip(audioManager.audioClipsDic[clipName], vol, pitch , pitchRandomnes);

    }

    public static void PlayClip(AudioClip clip,float vol, float pitch,float pitchRandomnes)
    {
        GameObject audioClipPlayer = new GameObject();

        audioClipPlayer.transform.position = Camera.main.transform.position;

        AudioSource audioSource = audioClipPlayer.AddComponent<AudioSource>();


        audioSource.clip = clip;
        audioSource.volume = vol;
        audioSource.pitch = pitch + UnityEngine.Random.Range(-pitchRandomnes,pitchRandomnes);

        // The copy already has its clip when it is built, so it plays through the AudioSource
        // play-on-awake default and lives 0.2 s past the clip length. The template it was copied
        // from is removed next.
        Destroy(Instantiate(audioClipPlayer), clip.length+0.2f);// This can be stored, but this method requires zero external management. 

        Destroy(audioClipPlayer);

    }

    public void PlayClipFromUI(string name)
    {
        PlayClip(name);
    }




}
