/*
 * Holds game-wide tuning values as plain settable properties: hand and card limits, gold and phase
 * timers, campaign codes, UI sizes and delays, audio volumes, game speed values, day and night
 * timing, weather timers, effect counts and camera steps. The class has no constructor and no
 * logic. Every value is whatever the code that fills it assigns. When nothing sets them, numbers
 * start at zero, bools at false, and strings and lists at null. Nothing here checks ranges, or
 * that paired Min and Max values are in order.
 */
using System.Collections.Generic;

namespace GameData
{
    public class Settings
    {
        /// <summary>
        /// Hand limits are stored as given, and no relation between MaxHandCardCount,
        /// StartHandCount and RedrawHandCount is enforced in this class.
        /// </summary>
        public int MaxHandCardCount { get; set; }
        
        public int StartHandCount { get; set; }
        
        public int RedrawHandCount { get; set; }
        
        public bool GetCardByTimer { get; set; }
        
        public float DrawCardFrequencySec { get; set; }
        
        public float PhaseLengthSec { get; set; }
        
        public float GoldFrequencySec { get; set; }
        
        public string TestCampaignCode { get; set; }
        
        public string StartBulletCode { get; set; }
        
        public int StartGold { get; set; }
        
        public int MaxGold { get; set; }
        
        /// <summary>
        /// Marked obsolete: it still reads and writes like the other properties, but each reference
        /// to it is flagged with a warning at build time.
        /// </summary>
        [System.Obsolete]
        public int BuildingRestoreCost { get; set; }
        
        public string DefaultSpriteImage { get; set; }
        
        /// <summary>
        /// Starts null rather than empty because no constructor creates it, so readers must handle
        /// a missing list.
        /// </summary>
        public List<string> NeutralSpriteImages { get; set; }
        
        public string MainCampaignCode { get; set; }
        
        public float OrxTargetSearchRateSec { get; set; }
        
        public float ResurrectLifeRegenCoodownCooldownSec { get; set; }
        
        public float DefaultFogOpenSize { get; set; }
        
        public float WavePathRefreshLoopTimeSec { get; set; }
        
        public float UI_CardStandartSize { get; set; }
        
        public float UI_CardSelectSize { get; set; }
        
        public float UI_HandCardStandartSize { get; set; }
        
        public float UI_HandCardSelectSize { get; set; }
        
        public float UI_HandCardLerpSpeed { get; set; }
        
        public float UI_TooltipsScale { get; set; }
        
        public float UI_TooltipsExtra_Y_Offset { get; set; }
        
        public float UI_TooltipsDelaySec { get; set; }
        
        public float SfxAudioVolume { get; set; }
        
        public float MusicVolume { get; set; }
        
        /// <summary>
        /// Each game speed value is independent; none is derived from another or checked against
        /// the others.
        /// </summary>
        public float GameSpeedStop { get; set; }
        
        public float GameSpeedPause { get; set; }
        
        public float GameSpeedUiPause { get; set; }
        
        public float GameSpeedX1 { get; set; }
        
        public float GameSpeedX2 { get; set; }
        
        public float GameSpeedX3 { get; set; }
        
        /// <summary>
        /// Like NeutralSpriteImages, this list stays null unless something assigns it.
        /// </summary>
        public List<string> CastleTitles { get; set; }
        
        public float ObjectTooltipsDelaySec { get; set; }
        
        public float ObjectTooltipsDisableTimeSec { get; set; }
        
        public string ObjectiveStartWaveTextTranslation { get; set; }
        
        public string ObjectiveStartVaultTextTranslation { get; set; }
        
        public string ObjectiveWaveTextTranslation { get; set; }
        
        public string ObjectiveVaultTextTranslation { get; set; }

        public float RoadAlarmRadius { get; set; }
        public int MaxWarriorCountInCamp { get; set; }
        /// <summary>
        /// No range is enforced on this value here.
        /// </summary>
        public float OrxAlternativePathChanceProcent { get; set; }
        public int Effect_LD_SmallFireCount { get; set; }
        public int Effect_LD_BigFireCount { get; set; }
        public int Effect_HD_SmallFireCount { get; set; }
        public int Effect_HD_BigFireCount { get; set; }
        public float DamageView_HealthBarLifeTimeSec { get; set; }
        public float CardEffect_SpawnCardDelaySec { get; set; }
        public float CardEffect_EndScaleValue { get; set; }
        public float CardEffect_FlyTimeToDisCardDeckSec { get; set; }
        public float TimeChangeSpeedDaySec { get; set; }
        public float TimeChangeSpeedNightSec { get; set; }
        public float DayTimeSec { get; set; }
        public float NightTimeSec { get; set; }
        public float ToDayAlphaChangeTimeSec { get; set; }
        public float ToNightAlphaChangeTimeSec { get; set; }
        public string Default_Orx_PrefabName { get; set; }
        public string Default_Warrior_PrefabName { get; set; }
        public string DefaultMissionTypeCode { get; set; }
        /// <summary>
        /// Min and max bounds are stored separately and never compared, so a reader drawing a
        /// random time between them gets whatever order the data provides.
        /// </summary>
        public float ThunderRandomTimerMinSec { get; set; }
        public float ThunderRandomTimerMaxSec { get; set; }
        public float WindRandomTimeMinSec { get; set; }
        public float WindRandomTimeMaxSeс { get; set; }
        public float UpdateFogEyesCheckSec { get; set; }

        public int BaseArrowCount { get; set; }
        public float Pause_Play_CameraSizeStep { get; set; }
        public float Pause_Play_CameraTimeScrollSec { get; set; }
        public float CameraMoveSpeed { get; set; }
        
        /// <summary>
        /// Ссылка на добавление игры в вишлист
        /// </summary>
        public string AddToWishlistUrl { get; set; }

        public bool IsDemo { get; set; }
        public float LogoViewDelaySec { get; set; }
        
    }
}
