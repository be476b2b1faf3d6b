/*
 * Draws an immediate-mode debug panel while the static toggle is on. It offers buttons to clear
 * the player, start a campaign or start the demo, each followed by a switch to the Menu scene. In
 * the Main scene it adds win, lose and restart buttons. Below the buttons it prints the player
 * data as text from LocalStorage.GetPlayerString.
 */
using PlayerData;
using UnityEngine;
using SceneMain;
using Core.Enums;
using Core.DataAccess;

namespace Utils
{
    public class ShowPlayerData : MonoBehaviour
    {
        /// <summary>
        /// Static, so Activate changes visibility for every instance at once.
        /// </summary>
        private static bool _isActive;

        public void OnGUI()
        {
            if (_isActive)
            {
                int size = Screen.height;
                // Font size is 2% of screen height using integer division, e.g. 1080 px gives 21.
                GUIStyle style = new GUIStyle
                {
                    alignment = TextAnchor.UpperLeft,
                    fontSize = size * 2 / 100,
                    normal = { textColor = new Color(1f, 1f, 1f, 1f) }
                };

                if (GUILayout.Button("<<< Reset All >>>", style))
                {
                    PlayerService.ClearPlayer();
                    SceneStateController.Instance.ChangeScene(SceneState.Menu);
                }
                if (GUILayout.Button("<<< Start Campaign >>>", style))
                {
                    PlayerService.StartCampaign(null);
                    SceneStateController.Instance.ChangeScene(SceneState.Menu);
                }
                if (GUILayout.Button("<<< Start Demo >>>", style))
                {
                    PlayerService.StartDemoCampaign();
                    SceneStateController.Instance.ChangeScene(SceneState.Menu);
                }
                // Mission controls appear only in the Main scene, where MainController.Instance is
                // used.
                if (SceneStateController.Instance.CurrentScene == SceneState.Main)
                {
                    if (GUILayout.Button("<<< WIN >>>", style))
                    {
                        MainController.Instance.AutoWin();
                    }
                    if (GUILayout.Button("<<< LOSE >>>", style))
                    {
                        MainController.Instance.AutoLose();
                    }
                    if (GUILayout.Button("<<< Restart >>>", style))
                    {
                        MainController.Instance.RestartMission();
                    }
                }


                GUILayout.Label("Player Info", style);
                GUILayout.Label(LocalStorage.GetPlayerString(PlayerDataManager.Player), style);
            }
        }

        /// <summary>
        /// Each call flips visibility, so it acts as a toggle rather than an on switch.
        /// </summary>
        public static void Activate()
        {
            _isActive = !_isActive;
        }
    }
}
