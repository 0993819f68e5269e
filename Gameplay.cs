/*
 * Keeps the screen awake from Start, and Play begins the game: with no Savegame pref it starts the
 * player fresh, and with one it either resets through Save and restarts the player, or loads the
 * saved prefs.
 */
using UnityEngine;

public class Gameplay : MonoBehaviour
{
    public PlayerReference Player;

    public RenvezaSave Save;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void Play(bool reset)
    {
        if (PlayerPrefs.HasKey("Savegame"))
        {
            if (reset)
            {
                Save.FixReset();
                Player.Start();
            }
            else
            {
                Save.LoadPrefs();
            }
        }

        else { Player.Start(); }
        

    }
}
