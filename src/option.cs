/*
 * Ties the options panel's child controls to the static GameData settings. Start copies the stored
 * values into two scrollbars and three toggles, and Update copies them back every frame. Start
 * must fill the controls first, or Update would overwrite GameData with the controls' defaults.
 * Update also pushes the input-support toggle to both players and shows or hides their input
 * signs.
 */
using UnityEngine;

public class option : MonoBehaviour
{
    public Player player1;
    public Player player2;

    void Start()
    {
        //スライダーの設定
        GetComponentsInChildren<UnityEngine.UI.Scrollbar>()[0].value = GameData.music_volume;
        GetComponentsInChildren<UnityEngine.UI.Scrollbar>()[1].value = GameData.sound_effect_volume;
        //トグルの設定
        GetComponentsInChildren<UnityEngine.UI.Toggle>()[0].isOn = GameData.music_volume_mute;
        GetComponentsInChildren<UnityEngine.UI.Toggle>()[1].isOn = GameData.sound_effect_volume_mute;
        GetComponentsInChildren<UnityEngine.UI.Toggle>()[2].isOn = GameData.input_support;
    }

    // Update is called once per frame
    void Update()
    {
        GameData.music_volume = GetComponentsInChildren<UnityEngine.UI.Scrollbar>()[0].value;
        GameData.sound_effect_volume = GetComponentsInChildren<UnityEngine.UI.Scrollbar>()[1].value;
        GameData.music_volume_mute = GetComponentsInChildren<UnityEngine.UI.Toggle>()[0].isOn;
        GameData.sound_effect_volume_mute = GetComponentsInChildren<UnityEngine.UI.Toggle>()[1].isOn;
        GameData.input_support = GetComponentsInChildren<UnityEngine.UI.Toggle>()[2].isOn;

        // Player.Update also shows or hides its sign from input_support, so the two stay in step.
        if (GameData.input_support)
        {
            player1.input_support = true;
            player2.input_support = true;

            if (!player1.player_input_sign.activeSelf)
                player1.player_input_sign.SetActive(true);
            if (!player2.player_input_sign.activeSelf)
                player2.player_input_sign.SetActive(true);
        }
        else
        {
            player1.input_support = false;
            player2.input_support = false;

            if(player1.player_input_sign.activeSelf)
                player1.player_input_sign.SetActive(false);
            if (player2.player_input_sign.activeSelf)
                player2.player_input_sign.SetActive(false);
        }
    }
}
