/*
 * Shows a tooltip window after the pointer has rested on this object for a set delay, and hides it
 * once the pointer has been away from the object's siblings for a set time. OnPointerEnter starts
 * the ShowTooltips coroutine. TooltipsTimeActive(false) cancels that coroutine, hides the window
 * and clears _tooltipsPreparing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static LocalizationData.LocalizationDataManager;
using static Utils.GameDataManager;
using System.Collections;

public class ObjectTooltipsWindow : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// True while a ShowTooltips run is in progress. Any coroutine started during that time exits
    /// at once, so only one timer runs.
    /// </summary>
    [HideInInspector] public bool _tooltipsPreparing = false;

    public string TooltipsCode;
    public TooltipsWindow Window;
    public bool Init;

    private void Start()
    {
        if (Init)
        {
                // This only runs when Init is set; otherwise the window keeps whatever text it
                // already has.
                string description = Translate(Tooltips[TooltipsCode].DescriptionTranslation);
                Window.discription.text = description;
        }
    }

    public void TooltipsActive(bool value)
    {
        Window.gameObject.SetActive(value);
    }
    public void TooltipsTimeActive(bool active, PointerEventData data)
    {
        if(active)
        {
            StartCoroutine(ShowTooltips(data));
        }
        else
        {
            _tooltipsPreparing = false;
            if (Window.gameObject.activeSelf)
            {
                Window.gameObject.SetActive(false);
            }
            // Stopping the coroutines ends any pending ShowTooltips run, so the next pointer enter
            // starts again from the full delay.
            StopAllCoroutines();
        }
    }
    private IEnumerator ShowTooltips(PointerEventData data)
    {
        if (!_tooltipsPreparing)
        {
            float TimeToActive = Settings.ObjectTooltipsDelaySec;
            float TimeToDisable = Settings.ObjectTooltipsDisableTimeSec;
            _tooltipsPreparing = true;

            // Counts the delay down by frame time, with one short wait per step. For example, a
            // 0.5 s delay at 60 fps takes about 30 steps.
            while (TimeToActive > 0)
            {
                TimeToActive -= Time.deltaTime;
                yield return new WaitForSeconds(Time.deltaTime);
            }

            if (data.pointerEnter != null)
            {
                // The pointer still counts as on the object when the hovered element shares this
                // object's parent, so hovering a sibling also keeps the tooltip.
                if (data.pointerEnter.transform.parent == this.gameObject.transform.parent)
                {
                    Window.gameObject.SetActive(true);
                }
                else
                {
                    TooltipsTimeActive(false, data);
                    yield break;
                }
            }
            else
            {
                TooltipsTimeActive(false, data);
                yield break;
            }

            // Each frame the pointer is back over a sibling resets the hide countdown. The window
            // therefore closes only after the pointer has been away for the whole time without a
            // break.
            while (TimeToDisable > 0)
            {
                if (data.pointerEnter != null)
                {
                    if (data.pointerEnter.transform.parent == this.gameObject.transform.parent)
                    {
                        TimeToDisable = Settings.ObjectTooltipsDisableTimeSec;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    else
                    {
                        TimeToDisable -= Time.deltaTime;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                }
                else
                {
                    TimeToDisable -= Time.deltaTime;
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }

            Window.gameObject.SetActive(false);
            _tooltipsPreparing = false;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        TooltipsTimeActive(true, eventData);
    }

}
