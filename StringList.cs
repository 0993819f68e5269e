/*
 * Concrete list asset of strings, creatable from the menu, with no size limit.
 */
using UnityEngine;

[CreateAssetMenu]
public class StringList : ListAsset<string> { }
