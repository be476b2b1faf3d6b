/*
 * Polls the keyboard every frame and maps key presses to game actions. While the Main scene is
 * current, 0 or Space toggles the player pause, 1 to 3 set the game speed, E resets the hand
 * through the phase clock, and F1, F2, F3 and F12 call win, lose, restart and hand reset on
 * MainController. F11 and Escape work in every scene. GetKeyDown is true only on the frame a key
 * goes down, so holding a key fires once.
 */
using Core.Enums;
using SceneMain;
using UnityEngine;

namespace Utils
{
    public class InputController : MonoBehaviour
    {
        public void Update()
        {
            if (SceneStateController.Instance.CurrentScene == SceneState.Main)
            {
                if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0) ||
                    Input.GetKeyDown(KeyCode.Space))
                {
                    // One key both pauses and resumes, chosen by TimeController's player-pause
                    // flag.
                    if (TimeController.IsPlayerPause)
                    {
                        TimeController.PlayerUnPauseGame();
                    }
                    else
                    {
                        TimeController.PlayerPauseGame();
                    }
                }

                // The top-row digit and the keypad digit select the same speed.
                if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
                {
                    TimeController.SpeedX1Game();
                }

                if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
                {
                    TimeController.SpeedX2Game();
                }

                if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
                {
                    TimeController.SpeedX3Game();
                }

                if (Input.GetKeyDown(KeyCode.E))
                {
                    MainController.Instance.PhaseClock.OnClick_ResetHand();
                }

                if (Input.GetKeyDown(KeyCode.F1))
                {
                    MainController.Instance.AutoWin();
                }

                if (Input.GetKeyDown(KeyCode.F2))
                {
                    MainController.Instance.AutoLose();
                }

                if (Input.GetKeyDown(KeyCode.F3))
                {
                    MainController.Instance.RestartMission();
                }

                if (Input.GetKeyDown(KeyCode.F12))
                {
                    MainController.Instance?.ResetHand();
                }
            }

            // This check sits outside the scene test, so these keys act in any scene.
            if (Input.GetKeyDown(KeyCode.F11))
            {
                ShowPlayerData.Activate();
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneStateController.Instance.ShowHideSettings();
            }
        }
    }
}
