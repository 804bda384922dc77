/*
 * On Awake, indexes the scene's character objects by chIdx so story code can fetch them; a
 * duplicate chIdx makes Dictionary.Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterPool : MonoBehaviour {

    public Transform poolObj;
    public Character[] characters;
    public Dictionary<int, Character> characterPool = new Dictionary<int, Character>();

    void Awake()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characterPool.Add(characters[i].chIdx, characters[i]);
        }
    }
}
