/*
 * Holds the single player record for the process and loads it lazily from local storage on first
 * access to Player. Stored data is used only when its version matches; otherwise, or when loading
 * returns null, a fresh record is created and saved, replacing what was stored.
 */
namespace PlayerData
{
    public static class PlayerDataManager
    {
        private static Models.Player _player;

        public static Models.Player Player
        {
            get
            {
                if (_player == null)
                {
                    if (Core.DataAccess.LocalStorage.CurrentPlayerVersion == "0.1")
                    {
                        _player = Core.DataAccess.LocalStorage.LoadPlayer();
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("Версия данных игрока " + Core.DataAccess.LocalStorage.CurrentPlayerVersion + " не совпадает с версией приложения 0.1. Данные обнулены.");
                    }

                    if (_player == null)
                    {
                        InitPlayer();
                        Core.DataAccess.LocalStorage.SavePlayer(_player);
                    }
                }
                return _player;
            }
        }

        private static void InitPlayer()
        {
            _player = new Models.Player();
        }

        public static void ResetPlayer()
        {
            _player = new Models.Player();
        }

        /// <summary>
        /// Reads the field, not Player, so Player must have been read first, and the current
        /// campaign must be set.
        /// </summary>
        public static void AddCardToCampaignDeck(string cardCode)
        {
            _player.CurrentCampaign.CurrentDeck.Add(cardCode);
        }
    }
}
