/*
 * Controls game speed through two layers: a global pause raised by UI such as the settings panel,
 * and the player's own choice of pause, x1, x2 or x3. The player's choice is always recorded, but
 * while a global pause holds it is only shown in the UI, and GlobalPlayGame applies it later. A
 * separate field keeps the last chosen speed, so unpausing returns to that speed. Every speed
 * change goes through SetSpeed, which also updates the weather particles.
 */
using System;
using Core.Enums;
using Utils;

namespace SceneMain
{
    public static class TimeController
    {
        public static bool IsGlobalPause { get; set; }

        public static bool IsPlayerPause => _playerTimeState == Core.Enums.PlayerTimeState.Pause;

        private static Core.Enums.PlayerTimeState _playerTimeState;
        private static Core.Enums.PlayerTimeState _playerSelectedSpeedTimeState;
        public static WorldTimeState WorldTimeState;

        public static void SetTimeDay()
        {
            PostProcessingEffect.StartDay();
        }

        public static void SetTimeNight()
        {
            PostProcessingEffect.StartNight();
        }

        /// <summary>
        /// Lowers the speed to the UI-pause value only when that value is below the current speed,
        /// so this call never speeds up a slower game.
        /// </summary>
        public static void GlobalPauseGame()
        {
            IsGlobalPause = true;
            if (GameDataManager.Settings.GameSpeedUiPause < MainController.Instance.GameSpeed)
            {
                SetSpeed(GameDataManager.Settings.GameSpeedUiPause);
            }
        }
        public static void GlobalStopGame()
        {
            IsGlobalPause = true;
            SetSpeed(GameDataManager.Settings.GameSpeedStop);
        }

        /// <summary>
        /// Example: the game runs at x2 and settings opens and stops it. Pressing x3 meanwhile only
        /// records x3, and closing settings then runs at the GameSpeedX3 setting.
        /// </summary>
        public static void GlobalPlayGame()
        {
            IsGlobalPause = false;
            UpdateTimeState(_playerTimeState);
        }

        public static void PlayerPauseGame()
        {
            UpdateTimeState(PlayerTimeState.Pause);
        }

        /// <summary>
        /// Restores the last speed picked with a SpeedX method, not whatever state was active
        /// before the pause.
        /// </summary>
        public static void PlayerUnPauseGame()
        {
            UpdateTimeState(_playerSelectedSpeedTimeState);
        }

        public static void SpeedX1Game()
        {
            _playerSelectedSpeedTimeState = PlayerTimeState.SpeedX1;
            UpdateTimeState(PlayerTimeState.SpeedX1);
        }
        public static void SpeedX2Game()
        {
            _playerSelectedSpeedTimeState = PlayerTimeState.SpeedX2;
            UpdateTimeState(PlayerTimeState.SpeedX2);
        }

        public static void SpeedX3Game()
        {
            _playerSelectedSpeedTimeState = PlayerTimeState.SpeedX3;
            UpdateTimeState(PlayerTimeState.SpeedX3);
        }

        private static void UpdateTimeState(PlayerTimeState gameSpeed)
        {
            _playerTimeState = gameSpeed;
            // While a global pause holds, the player's pick is only kept, and applied when it ends.
            if (IsGlobalPause)
            {
                MainController.Instance.UI_Manager.UpdateView(_playerTimeState);
                return;
            }
            switch (gameSpeed)
            {
                case PlayerTimeState.SpeedX1:
                    SetSpeed(GameDataManager.Settings.GameSpeedX1);
                    break;
                case PlayerTimeState.SpeedX2:
                    SetSpeed(GameDataManager.Settings.GameSpeedX2);
                    break;
                case PlayerTimeState.SpeedX3:
                    SetSpeed(GameDataManager.Settings.GameSpeedX3);
                    break;
                case PlayerTimeState.Pause:
                    SetSpeed(GameDataManager.Settings.GameSpeedPause);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(gameSpeed), gameSpeed, null);
            }
            MainController.Instance.UI_Manager.UpdateView(_playerTimeState);
        }

        /// <summary>
        /// The weather speed is updated right after the game speed so the particle simulation keeps
        /// pace with it.
        /// </summary>
        private static void SetSpeed(float speed)
        {
            MainController.Instance.ChangeGameSpeed(speed);
            MainController.Instance.WeatherController.UpdateWeatherSpeed();
        }
    }
}
