/*
 * Shows the current level's number and name briefly, then fades them out. Awake stores the
 * starting text colour, and Start hides both texts and builds a fully transparent copy of that
 * colour. When FadeOut is called, it waits 0.5 s, fills and shows the texts, holds them for 1.5 s
 * and then fades them over fadeOutTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelText : MonoBehaviour
{
    public float fadeOutTime;
    public Text theText;
    public Text levelNameText;

    private Color transWhite;
    private Color originalColor;

    public void FadeOut()
    {
        StartCoroutine(FadeOutRoutine());
    }

    public void ShowText()
    {
        theText.enabled = true;
        levelNameText.enabled = true;
        theText.color = originalColor;
        levelNameText.color = originalColor;
    }

    IEnumerator FadeOutRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        theText.text = LevelNames.GetLevelString(CarryoverInfo.Instance.currentLevel);
        // LevelNames.name starts at index 0 while currentLevel starts at 1.
        levelNameText.text = LevelNames.name[CarryoverInfo.Instance.currentLevel-1];
        ShowText();
        yield return new WaitForSeconds(1.5f);
        // Unscaled time keeps the fade running while paused; the Min clamp and the assignments
        // after the loop leave both texts fully transparent and then disabled.
        for (float t = 0.01f; t <= fadeOutTime; t += Time.unscaledDeltaTime)
        {
            theText.color = Color.Lerp(originalColor, transWhite, Mathf.Min(1f, t / fadeOutTime));
            levelNameText.color = Color.Lerp(originalColor, transWhite, Mathf.Min(1f, t / fadeOutTime));
            yield return null;
        }
        theText.color = transWhite;
        levelNameText.color = transWhite;
        theText.enabled = false;
        levelNameText.enabled = false;
    }

    private void Awake()
    {
        originalColor = theText.color;
    }

    void Start()
    {
        theText.color = Color.clear;
        levelNameText.color = Color.clear;
        // transWhite is the original colour with alpha 0, so the fade only lowers the alpha.
        transWhite = originalColor;
        transWhite.a = 0f;
    }
}
