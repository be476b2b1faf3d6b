/*
 * Root of the game data set: the global Settings plus one list per model kind, such as cards,
 * tiles, campaigns, missions and tutorial steps.
 */
using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// No list has an initializer, so each one stays null until a loader or caller sets it.
    /// </summary>
    public class GameDataModel
    {
        public Settings Settings { get; set; }
        public List<CardModel> Cards { get; set; }
        public List<TileModel> Tiles { get; set; }
        public List<HouseModel> Houses { get; set; }
        public List<PerkModel> Perks { get; set; }
        public List<OrxModel> Orxes { get; set; }
        public List<WarriorModel> Warriors { get; set; }
        public List<RuneModel> Runes { get; set; }
        public List<CampaignModel> Campaigns { get; set; }
        public List<MissionModel> Missions { get; set; }
        public List<MissionTypeModel> MissionTypes { get; set; }
        public List<CardGoldSpecModel> CardGoldSpecs { get; set; }
        public List<CardPackModel> CardPacks { get; set; }
        public List<BulletModel> Bullets { get; set; }
        public List<TooltipsModel> Tooltips { get; set; }
        public List<CastleLevelModel> CastleLevels { get; set; }
        public List<TutorialStepModel> TutorialSteps { get; set; }
    }
}
