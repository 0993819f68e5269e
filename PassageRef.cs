/*
 * Asset holding a Passage value, typed with PassageEvent from DnEvents.
 */
using DnEvents;
using UnityEngine;

[CreateAssetMenu]
public class PassageRef : Ref<Passage, PassageEvent>
{
}
