/*
 * Copies the music volume and mute settings from GameData to this object's AudioSource every
 * frame.
 */
using UnityEngine;

public class LevelCompleted : MonoBehaviour
{
   
    void Update()
    {
        GetComponent<AudioSource>().volume = GameData.music_volume;
        GetComponent<AudioSource>().mute = GameData.music_volume_mute;


    }
}
