/*
 * Exercises the board rules through Stage methods directly, with no scripted input. The
 * constructor starts a mission and keeps its Stage, and because xUnit creates a new instance for
 * every test, each test begins from the same freshly started mission. Tests add tiles with Add,
 * which builds the Point from x and y, read card models with Model, and then check the Stage's
 * collections and the objects they hold.
 */
using System;
using System.Linq;
using Core;
using Core.Enums;
using GameData;
using Utils;
using Xunit;
using static Tests.BattleGame;

namespace Tests
{
    /// <summary>
    /// The board rules through the Stage of a started mission (map1, the starter deck), called as the battle screen calls them.
    /// map1: a cross castle at (0,0) closed by four ends, a vault at (0,-2), ruins at (-1,1); Left is X+1, Top is Y+1.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// The started mission's Stage. Tests read it and change it directly.
        /// </summary>
        readonly Stage _stage;

        public CoreTests()
        {
            Start();
            _stage = Main.Stage;
        }

        static Point P(int x, int y) => new Point(x, y);

        static CardModel Model(string code) => GameDataManager.Cards[code];

        /// <summary>
        /// AddTile throws for a location that is too far or already taken, as a test below shows.
        /// </summary>
        void Add(string tile, CardRotation rotation, int x, int y) => _stage.AddTile(tile, rotation, P(x, y));

        [Fact]
        public void TheStartHandIsDealtAndCardsAreDrawnDiscardedOrExhausted()
        {
            var handCount = GameDataManager.Settings.StartHandCount;
            Assert.Equal(handCount, _stage.HandCards.Count);
            // Every mission card that was not dealt must start in the deck.
            Assert.Equal(_stage.MissionCards.Count - handCount, _stage.DeckCards.Count);

            // DrawCards takes the front card of the deck and appends it to the hand.
            var next = _stage.DeckCards[0];
            _stage.DrawCards(1);
            Assert.Equal(next, _stage.HandCards.Last());

            // A curse_rot card added to the hand and then discarded does not stay in the discard
            // pile. Only the first card, next, ends there.
            _stage.DiscardCard(next);
            _stage.AddCardToHand("curse_rot");
            var curse = _stage.HandCards.Last();
            _stage.DiscardCard(curse);
            Assert.Equal(new[] { next }, _stage.DiscardedCards);
            Assert.DoesNotContain(curse, _stage.HandCards);
        }

        [Fact]
        public void AnEmptiedHandIsRedrawnAndAResetDiscardsEveryCardUnexhausted()
        {
            // Emptying the hand by discarding must make the stage redraw RedrawHandCount cards.
            foreach (var card in _stage.HandCards.ToArray())
                _stage.DiscardCard(card);
            Assert.Equal(GameDataManager.Settings.RedrawHandCount, _stage.HandCards.Count);

            // ResetHand must put every card in hand, the added curse_rot included, into the
            // discard pile and draw RedrawHandCount new ones.
            _stage.AddCardToHand("curse_rot");
            var hand = _stage.HandCards.ToArray();
            _stage.ResetHand();
            Assert.All(hand, x => Assert.Contains(x, _stage.DiscardedCards));
            Assert.Equal(GameDataManager.Settings.RedrawHandCount, _stage.HandCards.Except(hand).Count());
        }

        [Fact]
        public void DrawingPastTheDeckShufflesTheDiscardPileBehindIt()
        {
            // Two cards are discarded, then one more card than the deck holds is drawn. The whole
            // deck reaches the hand and the discard pile is emptied into the deck. The extra draw
            // takes one of the two discarded cards, so exactly one of them remains in the deck.
            var discarded = _stage.HandCards.Take(2).ToArray();
            foreach (var card in discarded)
                _stage.DiscardCard(card);
            var deck = _stage.DeckCards.ToArray();

            _stage.DrawCards(deck.Length + 1);
            Assert.All(deck, x => Assert.Contains(x, _stage.HandCards));
            Assert.Empty(_stage.DiscardedCards);
            Assert.Contains(_stage.DeckCards.Single(), discarded);
        }

        [Fact]
        public void ATileCardFitsBesideTheBoardWhereItsSidesMeetAlikeSides()
        {
            // With a castle_end at (2,0) turned Rotation0, another castle_end at (2,1) fits only
            // at Rotation180. A straight road fits at (3,0), but not at (2,1) or (4,0).
            Add("castle_end", CardRotation.Rotation0, 2, 0);
            Assert.Equal(new[] { CardRotation.Rotation180 }, _stage.GetAvailableRotations("castle_end", P(2, 1)));

            var roads = _stage.GetSuitableLocations(Model("road_straight"));
            Assert.Contains(P(3, 0), roads);
            Assert.DoesNotContain(P(2, 1), roads);
            Assert.DoesNotContain(P(4, 0), roads);
            // A symmetric tile offers only the first of its equal turns.
            Assert.Equal(new[] { CardRotation.Rotation90 }, _stage.GetAvailableRotations("castle_connector", P(0, 2)));
        }

        [Fact]
        public void AddTileRefusesAFarOrTakenLocationButPutsSceneryAnywhere()
        {
            // A field at (5,5) is refused as too far, and forest_center at (0,0) as already taken.
            // Yet forest_center is then accepted at (5,5), and no turn of a field fits at (5,4)
            // beside it.
            Assert.Equal("Too far from other tiles!", Assert.Throws<Exception>(() => Add("field", CardRotation.Rotation0, 5, 5)).Message);
            Assert.Equal("Already added!", Assert.Throws<Exception>(() => Add("forest_center", CardRotation.Rotation0, 0, 0)).Message);

            Add("forest_center", CardRotation.Rotation0, 5, 5);
            Assert.Empty(_stage.GetAvailableRotations("field", P(5, 4)));
        }

        [Fact]
        public void AClosedCastleTakesAFreeTitleAndCastlesThatMeetUnite()
        {
            var start = _stage.Castles.Values.Single();
            // One castle_end at (2,0) leaves a single castle. The matching end at (2,1) closes a
            // second one, and the two titles must be the first two CastleTitles, in order.
            Add("castle_end", CardRotation.Rotation0, 2, 0);
            Assert.Single(_stage.Castles);
            Add("castle_end", CardRotation.Rotation180, 2, 1);
            var second = _stage.Castles.Values.Single(x => x != start);
            Assert.Equal(new[] { start.Title, second.Title }, GameDataManager.Settings.CastleTitles.Take(2));

            // The castle beside it shares the tower at their common corner.
            Add("castle_end", CardRotation.Rotation0, 3, 0);
            Add("castle_end", CardRotation.Rotation180, 3, 1);
            // Closing the ends at (3,0) and (3,1) joins them with the second castle into one
            // castle of four parts. Each part's Structure is that union, and its title differs
            // from the first castle's.
            var union = _stage.Castles.Values.Single(x => x != start);
            Assert.Equal(4, union.CastleParts.Count);
            Assert.All(union.CastleParts, x => Assert.Same(union, x.Structure));
            Assert.NotEqual(start.Title, union.Title);
        }

        [Fact]
        public void RunesRaiseTheCastleLevelAndItsTowersFollow()
        {
            var castle = _stage.Castles.Values.Single();
            // Distinct keeps each tower once even when several parts list it. The first tower's
            // arrow count is the baseline.
            var towers = castle.CastleParts.SelectMany(x => x.Towers).Distinct().ToArray();
            var arrows = towers[0].ArrowCount;

            // Two rune_stone runes raise the level from 0 to 1 to 2. A first rune_fire is accepted
            // and a second refused; after RecalculateAreaEffects every tower must have one more
            // arrow.
            Assert.True(castle.AddRune("rune_stone"));
            Assert.Equal(1, castle.CastleLevel);
            Assert.True(castle.AddRune("rune_stone"));
            Assert.Equal(2, castle.CastleLevel);
            Assert.True(castle.AddRune("rune_fire"));
            Assert.False(castle.AddRune("rune_fire"));

            _stage.RecalculateAreaEffects();
            Assert.All(towers, x => Assert.Equal(arrows + 1, x.ArrowCount));
        }

        [Fact]
        public void AnAreaPerkReachesTheCastleAroundItsBuilding()
        {
            // A church at (1,1), next to the cross castle, must give it perk_area_walls once area
            // effects are recalculated.
            Add("church", CardRotation.Rotation0, 1, 1);
            _stage.RecalculateAreaEffects();
            Assert.Contains("perk_area_walls", _stage.Castles.Values.Single().ActivatedPerks);
        }

        [Fact]
        public void TowersStandWhereFinishedWallsEndAndFallAndRiseWithTheirParts()
        {
            // The four ends meet the cross at its four corners; an open castle has no towers yet.
            Assert.Equal(4, _stage.Towers.Count);
            Add("castle_end", CardRotation.Rotation0, 2, 0);
            Assert.Equal(4, _stage.Towers.Count);

            var castle = _stage.Castles.Values.Single();
            // Destroying every part of the first tower sets it to Destroyed. Restore on the castle
            // sets it Active again, and the assertion expects exactly two gold less.
            var tower = _stage.Towers.Values.First();
            var gold = Main.GoldController.CurrentGold;
            foreach (var part in tower.CastleParts)
                part.OnDestroyed();
            Assert.Equal(Tower.State.Destroyed, tower.CurrentState);

            castle.Restore();
            Assert.Equal(Tower.State.Active, tower.CurrentState);
            Assert.Equal(gold - 2, Main.GoldController.CurrentGold);
        }

        [Fact]
        public void AClosedRoadMakesAGoldGeneratorDoubledOnceByAVillage()
        {
            // A village, a straight road and a village turned 180 degrees are laid along x=2. No
            // road exists until the second village closes it with three parts.
            Add("village", CardRotation.Rotation0, 2, 0);
            Add("road_straight", CardRotation.Rotation0, 2, 1);
            Assert.Empty(_stage.Roads);
            var before = _stage.GoldGenerators.Values.ToArray();
            Add("village", CardRotation.Rotation180, 2, 2);

            Assert.Equal(3, _stage.Roads.Values.Single().RoadParts.Count);
            var generator = _stage.GoldGenerators.Values.Except(before).Single();
            // Ten calls to the new generator must yield 6 gold in total.
            Assert.Equal(6, Enumerable.Range(0, 10).Sum(_ => generator.ProduceGold()));
        }

        [Fact]
        public void AMineProducesNothingWhileItsBuildingIsDown()
        {
            var before = _stage.GoldGenerators.Values.ToArray();
            Add("gold_mine", CardRotation.Rotation0, 2, 0);
            var generator = _stage.GoldGenerators.Values.Except(before).Single();
            // A mine's generator yields mine_yield's GoldPerTick on each call, and 0 once the
            // building on its tile is destroyed.
            Assert.Equal(GameDataManager.CardGoldSpecs["mine_yield"].GoldPerTick, generator.ProduceGold());

            _stage.Tiles[P(2, 0)].Buildings.Single().OnDestroyed();
            Assert.Equal(0, generator.ProduceGold());
        }

        [Fact]
        public void ATileBesideAVaultOpensItsOfferAndClearsIt()
        {
            // A field at (1,-2), next to the vault at (0,-2), opens it. The vault's tile is
            // removed from Tiles, so a field can be turned to fit that spot again.
            Add("field", CardRotation.Rotation0, 1, -2);
            Assert.Equal(P(0, -2), Main.LastVaultOpen.Location);
            Assert.False(_stage.Tiles.ContainsKey(P(0, -2)));
            Assert.NotEmpty(_stage.GetAvailableRotations("field", P(0, -2)));

            // The vault's offer must hold three cards, none marked ExcludeFromVault.
            var offer = _stage.GetCardsToSelect(BuildingType.Vault);
            Assert.Equal(3, offer.Count);
            Assert.DoesNotContain(offer, x => x.ExcludeFromVault);
        }

        [Fact]
        public void ALegendaryVaultOffersLegendaryCardsAndOtherBuildingsNone()
        {
            var offer = _stage.GetCardsToSelect(BuildingType.LegendaryVault);
            Assert.NotEmpty(offer);
            Assert.All(offer, x => Assert.Equal(CardRareType.Legendary, x.CardRareType));
            // Castle is not a building that offers cards, so GetCardsToSelect throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => _stage.GetCardsToSelect(BuildingType.Castle));
        }

        [Fact]
        public void SpriteNamesMarkADestroyedDecorationAndCurveARoadOverTheLastAndFirstSides()
        {
            Add("gold_mine", CardRotation.Rotation0, 2, 0);
            var model = _stage.Tiles[P(2, 0)].Buildings.Single().Model;
            Assert.Equal("gold_mine_destroyed_decoration", ImageHelper.GetBuildingDestroyedDecorationSpriteName(model, CardRotation.Rotation0));

            // Road on the first and last sides, with Field on the two between, must give a curved
            // road sprite name.
            var sides = new[] { GroundType.Road, GroundType.Field, GroundType.Field, GroundType.Road }.ToList();
            Assert.StartsWith("road_curved_", ImageHelper.GetDraftRoadSpriteName(CardRotation.Rotation0, sides));
        }

        [Fact]
        public void ACampGoesOnAnOpenFieldAndTakesTheRoadsBesideIt()
        {
            // Militia can go at (3,0) on the open field, but not once that tile is locked. AddCamp
            // must record only (2,0), where the village stands, in RoaldTiles and store the camp
            // under its location.
            Add("village", CardRotation.Rotation0, 2, 0);
            Add("field", CardRotation.Rotation0, 3, 0);
            var militia = Model("militia");
            Assert.Contains(P(3, 0), _stage.GetSuitableLocations(militia));

            var camp = _stage.AddCamp(P(3, 0));
            Assert.Equal(new[] { P(2, 0) }, camp.RoaldTiles);
            Assert.Same(camp, _stage.Camps[P(3, 0)]);

            _stage.Tiles[P(3, 0)].isLocked = true;
            Assert.DoesNotContain(P(3, 0), _stage.GetSuitableLocations(militia));
        }
    }
}
