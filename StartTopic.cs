/*
 * Component that starts the storyblock whose code names include Topic, through
 * PlayerReference.StartTopic.
 */
using UnityEngine;

public class StartTopic : MonoBehaviour
{
    public PlayerReference Player;

    public string Topic;

    public void TakeTopic()
    {
        Player.StartTopic(Topic);
    }
}
