/*
 * Every frame, copies the shared sound-effect volume and mute flag from GameData onto each
 * AudioSource on this object and its children.
 */
using UnityEngine;

public class Sound_Effects : MonoBehaviour {

    // Update is called once per frame
    void Update () {
		for(int i=0;i<GetComponentsInChildren<AudioSource>().Length;i++)
        {
            GetComponentsInChildren<AudioSource>()[i].volume = GameData.sound_effect_volume;  //每个声音实体，给它附上音量素材
            GetComponentsInChildren<AudioSource>()[i].mute = GameData.sound_effect_volume_mute;
        }
	}
}
