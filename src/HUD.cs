/*
 * Shows each player's health as a heart sprite on that player's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public Sprite[] HeartSprites_Player1;
    public Image HeatUI_Player1;
    public Sprite[] HeartSprites_Player2;
    public Image HeatUI_Player2;
    public Player player1;
    public Player player2;

    void Start()
    {
        
    }

    void FixedUpdate()
    {
        // Health is used directly as an index, so each sprite array needs one entry for every
        // health value from 0 up to the maximum.
        HeatUI_Player1.sprite = HeartSprites_Player1[player1.current_health];
        HeatUI_Player2.sprite = HeartSprites_Player2[player2.current_health];
    }
}
