/*
 * Pools tooltip windows and attaches them beside a card. ShowWindow reuses an inactive window,
 * scales it to the card's width and stacks it according to the card's assigned-window count. When
 * no window is free, it creates a hidden prefab copy, adds it to the pool and calls itself again,
 * which then picks that copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TooltipsWindowController : MonoBehaviour
{
    public GameObject WindowPrefab;

    /// <summary>
    /// A pooled window counts as free whenever its GameObject is inactive.
    /// </summary>
    private readonly List<TooltipsWindow> _windows = new List<TooltipsWindow>();

    public TooltipsWindow ShowWindow(SceneMain.Prefabs.CardPrefab card, string description)
    {
        return ShowWindow(card, description, 1);
    }
    public TooltipsWindow ShowWindow(SceneMain.Prefabs.CardPrefab card, string description, float scaleModif)
    {
        if (_windows.Find(obj => !obj.gameObject.activeSelf))
        {

            TooltipsWindow window = _windows.Find(obj => !obj.gameObject.activeSelf);
            RectTransform windowTransform = window.gameObject.GetComponent<RectTransform>();

            // The scale makes the window as wide as the card, times scaleModif. For example, a
            // 200-wide card, a 100-wide window and a modifier of 1 give a scale of 2.
            float scaleIndex = card.BackGround.rectTransform.sizeDelta.x / windowTransform.sizeDelta.x * scaleModif;

            // x places the window to the right of the card's centre, at half the card width plus
            // half the scaled background width.
            float x = card.BackGround.rectTransform.sizeDelta.x / 2 + window.backGround.rectTransform.sizeDelta.x / 2 * scaleIndex;
            float y = card.BackGround.rectTransform.sizeDelta.y / 2;

            window.transform.SetParent(card.transform);
            window.gameObject.transform.eulerAngles = card.transform.eulerAngles;
            windowTransform.localScale = Vector3.one * scaleIndex;

            var posX = x;
            // The first three windows stack downward on the right, each lowered by one scaled
            // window height plus the extra offset from Settings. From the fourth window on, they
            // start again at the top, mirrored to the left by -posX.
            if (card.assignedWindows.Count < 3)
            {
                var posY = y - (windowTransform.sizeDelta.y * windowTransform.localScale.y) * card.assignedWindows.Count;
                var posYExtra = (- Utils.GameDataManager.Settings.UI_TooltipsExtra_Y_Offset) * card.assignedWindows.Count;
                Vector2 pos;
                if (card.assignedWindows.Count == 0)
                {
                    pos = new Vector2(posX, posY);
                } else
                {
                    pos = new Vector2(posX, posY + posYExtra); 
                }
                window.backGround.rectTransform.anchoredPosition = pos;
             } else
             {
                var posY = y - (windowTransform.sizeDelta.y * windowTransform.localScale.y) * (card.assignedWindows.Count - 3);
                Vector2 pos = new Vector2(-posX, posY);
                window.backGround.rectTransform.anchoredPosition = pos;
            }


            window.discription.text = description;
            window.gameObject.SetActive(true);

            return window;
        }
        else
        {
            var clone = Instantiate(WindowPrefab, Vector2.zero, Quaternion.identity, gameObject.transform);
            var clonedHolder = clone.GetComponent<TooltipsWindow>();
            clone.SetActive(false);
            _windows.Add(clonedHolder);
            return ShowWindow(card, description, scaleModif);
        }
    }
}
