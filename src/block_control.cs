/*
 * Runs a timed pressure switch. A player entering the trigger while it is up presses it, shows the
 * pressed sprite, hides the first block, shows the second and plays a sound. After reset_time
 * seconds the coroutine undoes all of this. The button_state flag blocks re-triggering until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class block_control : MonoBehaviour
{
    public GameObject block_controllable;
    public GameObject block_controllable2;
    private bool button_state = false;
    public GameObject sound_effects;
    public int reset_time = 3;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && button_state == false)
        {
            PressButton(true);
            block_controllable.gameObject.SetActive(false);
            block_controllable2.gameObject.SetActive(true);
            // Plays the fourth AudioSource under sound_effects, so that object needs at least
            // four.
            sound_effects.GetComponentsInChildren<AudioSource>()[3].Play();
            // Counts scaled game time in seconds, via WaitForSeconds.
            StartCoroutine(reset_timer(reset_time));
        }
    }

    void PressButton(bool state)
    {
        if (state == true)
        {
            button_state = true;
            // Child sprite 0 is the raised look and sprite 1 the pressed look; alpha 0 hides a
            // sprite.
            this.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1f, 1f, 1f, 0f);
            this.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            button_state = false;
            this.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1f, 1f, 1f, 1f);
            this.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(1f, 1f, 1f, 0f);
        }
    }

    IEnumerator reset_timer(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Resetting button_state here is what lets the next player entry press the switch again.
        PressButton(false);
        block_controllable.gameObject.SetActive(true);
        block_controllable2.gameObject.SetActive(false);
        sound_effects.GetComponentsInChildren<AudioSource>()[3].Play();
    }
}
