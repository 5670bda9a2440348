/*
 * Component that tags a game object with a character name string.
 */
using UnityEngine;

public class CharacterIdentifier : MonoBehaviour
{
    public string characterName; 
}
