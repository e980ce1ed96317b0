/*
 * When enabled, resets the text's character spacing to startingSpacing and raises it by one each
 * frame until it equals exactly zero; from -5 this takes five frames.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextMeshProWordSpaceController : MonoBehaviour
{
    private TextMeshProUGUI rend;
    public float startingSpacing;

    public void Awake()
    {
        rend = GetComponent<TextMeshProUGUI>();

    }


    public void OnEnable()
    {
        rend.characterSpacing = startingSpacing;
        StartCoroutine(CharacterSpacingChange());
    }

    private IEnumerator CharacterSpacingChange()
    {
        while (rend.characterSpacing != 0)
        {
            rend.characterSpacing++;
            yield return null;
        }
    }
}
