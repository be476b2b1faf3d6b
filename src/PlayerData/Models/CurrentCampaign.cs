/*
 * The player's campaign progress: the rolled missions, a copy of the deck, and the mission and map
 * in play.
 */
using System.Collections.Generic;

namespace PlayerData.Models
{
    public class CurrentCampaign
    {
        public string Code;
        public string CurrentMissionCode;
        public string CurrentMapCode;
        public List<string> CurrentDeck;
        public List<PlayerMission> Missions;
    }
}
