/*
 * Holds audio and input settings in static fields, so their values outlast scene loads.
 */
using UnityEngine;

static class GameData
{

    public static float music_volume = 0.5f;

    public static bool music_volume_mute = false;

    public static float sound_effect_volume = 1f;

    public static bool sound_effect_volume_mute = false;

    public static bool input_support = true;

}
