/*
 * Sends the speed and pause button presses to TimeController. UpdateView shows only the buttons
 * that fit the given time state.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Utils;
using SceneMain;
using Core.Enums;

/// <summary>
/// Максимально приближенный аналог интерфейса игрока
/// </summary>
public class UI_Manager : MonoBehaviour
{
    [Header("Time button")]

    public Button SpeedX1;
    public Button SpeedX2;
    public Button SpeedX3;
    public Button Stop;
    public Button Play;

    [Header("Decks")]

    public RectTransform CardDeck;
    public RectTransform DiscardDeck;

    /// <summary>
    /// These handlers only forward to TimeController; button visibility changes only through
    /// UpdateView.
    /// </summary>
    public void SetSpeedx1()
    {
        TimeController.SpeedX1Game();
    }
    public void SetSpeedx2()
    {
        TimeController.SpeedX2Game();
    }
    public void SetSpeedX3()
    {
        TimeController.SpeedX3Game();
    }
    public void SetPause()
    {
        TimeController.PlayerPauseGame();
    }
    public void SetPlay()
    {
        TimeController.PlayerUnPauseGame();
    }
    public void UpdateView(PlayerTimeState gameSpeed)
    {
        // Each speed state shows Stop and the button for the next speed: X1 shows X2, X2 shows X3,
        // and X3 shows X1 again.
        switch (gameSpeed)
        {
            case (PlayerTimeState.SpeedX3):
                SpeedX1.gameObject.SetActive(true);
                SpeedX2.gameObject.SetActive(false);
                SpeedX3.gameObject.SetActive(false);
                Play.gameObject.SetActive(false);
                Stop.gameObject.SetActive(true);
                break;
            case (PlayerTimeState.SpeedX2):
                SpeedX1.gameObject.SetActive(false);
                SpeedX2.gameObject.SetActive(false);
                SpeedX3.gameObject.SetActive(true);
                Play.gameObject.SetActive(false);
                Stop.gameObject.SetActive(true);
                break;
            case (PlayerTimeState.SpeedX1):
                SpeedX1.gameObject.SetActive(false);
                SpeedX2.gameObject.SetActive(true);
                SpeedX3.gameObject.SetActive(false);
                Play.gameObject.SetActive(false);
                Stop.gameObject.SetActive(true);
                break;
            // Pause only swaps Play and Stop; the speed buttons keep whatever visibility the
            // previous state gave them.
            case (PlayerTimeState.Pause):
                Play.gameObject.SetActive(true);
                Stop.gameObject.SetActive(false);
                break;
        }
    }
}
