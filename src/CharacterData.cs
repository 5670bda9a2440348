/*
 * Asset holding a character's display name and the prefab instantiated for it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterData", menuName = "ScriptableObjects/CharacterData", order = 1)]
public class CharacterData : ScriptableObject
{
    public string characterName;
    public GameObject characterPrefab;
}
