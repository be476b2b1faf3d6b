/*
 * Runs one map tile through a small state machine (Mode) and redraws it after every change. A
 * generated tile starts Empty. TurnSuitableOn marks it Suitable, and SelectLocal or SetCardDraft
 * turn it into a Draft card preview. Attaching a Tile through InitCard or Settle makes it Settled
 * or Neutral, and a Settled tile can be marked SettledSuitable for spell cards. UpdateView is the
 * single redraw path: it removes draft building previews once the mode leaves Draft, then sets the
 * sprites, side markers, outline and buttons for the current mode. Selection runs through the
 * TileController's local-select observer, keyed by the tile's map location, and confirming a draft
 * hands the tile to MainController and raises OnSettled.
 */
using Core;
using Core.Enums;
using GameData;
using SceneMain.Components;
using SceneMain.Messengers;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;
using Effects;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs
{

  public class TilePrefab : MonoBehaviour, ILocalSelectable<Core.Point>, IGlobalSelectable, IEntity, IAutoConfirmable, IHighlight
  {

    // Instance-specific
    public Point Guid { get; private set; }
    /// <summary>
    /// Reads Tile, so it only works after InitCard or Settle has assigned one.
    /// </summary>
    public string EntityCode => Tile.TileModel.Code;
    public Mode CurrentMode;
    public Tile Tile;

    // For Draft and Suitable
    TileModel _draftModel;
    /// <summary>
    /// Only meaningful after SetCardDraft has loaded a draft model.
    /// </summary>
    public string DraftCardCode => _draftModel.Code;

    /// <summary>
    /// Index into the rotations passed to SetCardDraft; OnClick_Rotate cycles it and
    /// DraftCardRotation reads the current entry.
    /// </summary>
    int _draftRotationIndex;
    CardRotation[] _draftSuitableRotations;
    public CardRotation DraftCardRotation => _draftSuitableRotations[_draftRotationIndex];
    /// <summary>
    /// Local previews for castle parts and inner buildings that BuildingController did not return
    /// as drafts; they are destroyed by UpdateView as soon as the mode leaves Draft.
    /// </summary>
    readonly List<BuildingDraftPrefab> _castlePartDraftPrefabs = new List<BuildingDraftPrefab>();
    /// <summary>
    /// Draft previews owned by BuildingController, re-requested on each Draft redraw and hidden
    /// when the mode leaves Draft.
    /// </summary>
    List<BaseBuildingPrefab> _draftPrefabs = new List<BaseBuildingPrefab>();
    /// <summary>
    /// Real buildings created when the tile is settled; Clear removes them.
    /// </summary>
    List<BaseBuildingPrefab> _buildingPrefabs = new List<BaseBuildingPrefab>();

    // Static and server settings related
    string _settingsNeutralSpriteImage;

    // Shared
    PolygonCollider2D _polygonCollider2D;
    public SpriteRenderer Image, RoadImage, Suitable, Fog;
    public SpriteRenderer[] SuitableCastleSides, SuitableRoadSides, SuitableFieldSides;
    public cakeslice.Outline Outline;
    public Overlay AreaEffectOverlay;
    public GameObject Body, ConfirmWindow, RotateButton;
    public BuildingDraftPrefab BuildingDraftPrefab;



    /// <summary>
    /// Created lazily for the SpawnUnit spell: an inactive object at this tile holding an
    /// OrxPrefab, reused on later drags.
    /// </summary>
    public GameObject SpawnObjectBuffer;


    // Interfaces
    Transform IEntity.transform => transform;
    int IAutoConfirmable.GetInstanceID() => GetInstanceID();

    #region Init
    // Init on generate
    public void Init(Point location)
    {
      // No Tile is attached here, so the mode stays at its default, Empty.
      InitInternal(location);
      UpdateView();
    }

    // Init on put card
    public void InitCard(Point location, Tile tile)
    {
      Tile = tile;
      InitInternal(location);
      InitSettledInternal();
      UpdateView();
    }

    void InitInternal(Point location)
    {
      Guid = location;
      // Registers this tile with the observer that Select(Guid) and Deselect(Guid) address by
      // location.
      MainController.Instance.TileController.LocalSelectObserver.Add(this);

      _settingsNeutralSpriteImage = ImageHelper.GetNeutralSpriteImageName();

      // The collider is added only once, so initialising the same tile again reuses it instead of
      // stacking colliders.
      if (_polygonCollider2D == null)
      { _polygonCollider2D = this.Body.AddComponent<PolygonCollider2D>(); }
    }

    /// <summary>
    /// Attaches a Tile to a tile that is already initialised, without registering it with the
    /// observer again.
    /// </summary>
    public void Settle(Tile tile)
    {
      Tile = tile;
      InitSettledInternal();
    }

    void InitSettledInternal()
    {
      // Create Buildings
      _buildingPrefabs = MainController.Instance.BuildingController.AddBuildings(Tile);

      // Neutral tile models are drawn with the default sprite; every other model is drawn as
      // Settled.
      CurrentMode = Tile.TileModel.IsNeutral() ? Mode.Neutral : Mode.Settled;

      UpdateView();
    }

    #endregion

    #region Area Effect Overlay
    public void TurnAreaEffectOn()
    {
      // Ignored while drafting; TurnAreaEffectOff works in every mode.
      if (CurrentMode == Mode.Draft) { return; }
      AreaEffectOverlay.enabled = true;
    }

    public void TurnAreaEffectOn(int i)
    {
      if (CurrentMode == Mode.Draft) { return; }
      AreaEffectOverlay.color = i;
      AreaEffectOverlay.enabled = true;
    }

    public void TurnAreaEffectOff()
    {
      AreaEffectOverlay.enabled = false;
    }
    #endregion

    #region TurnSelectedEffectOnOff 

    public void TurnSelectedEffectOn(int i)
    {
      Outline.color = i;
      Outline.enabled = true;
    }

    public void TurnSelectedEffectOff()
    {
      Outline.enabled = false;
    }
    #endregion

    #region Suitable On, Off

    /// <summary>
    /// Only Empty and Settled react; tiles in any other mode keep their mode.
    /// </summary>
    public void TurnSuitableOn()
    {
      if (CurrentMode == Mode.Empty)
      {
        CurrentMode = Mode.Suitable;
        UpdateView();
      }
      else if (CurrentMode == Mode.Settled) // Tower Card
      {
        CurrentMode = Mode.SettledSuitable;
        UpdateView();
      }
    }

    public void TurnSuitableOff()
    {
      // A Draft tile drops straight to Empty, not back to Suitable, and the observer is told to
      // deselect this location in every case.
      if (CurrentMode == Mode.Suitable || CurrentMode == Mode.Draft)
      {
        CurrentMode = Mode.Empty;
        UpdateView();
      }
      else if (CurrentMode == Mode.SettledSuitable)
      {
        CurrentMode = Mode.Settled;
        UpdateView();
      }
      MainController.Instance.TileController.LocalSelectObserver.Deselect(Guid);
    }


    #endregion

    #region Card On Drag
    /// <summary>
    /// Returns this while drafting so the caller can try to auto-confirm; a Suitable tile reports
    /// itself to MainController; a SettledSuitable tile under a spell card returns the camp or unit
    /// the spell spawns.
    /// </summary>
    public IAutoConfirmable TrySelectOnDrag(CardModel card)
    {
      if (CurrentMode == Mode.Draft) { return this; }
      if (CurrentMode == Mode.Suitable)
      {
        MainController.Instance.OnSuitableLocationSelected(this);
      }
      else if (CurrentMode == Mode.SettledSuitable && card.CardSpellEffect.HasValue)
      {
        switch (card.CardSpellEffect)
        {
          case CardSpellEffect.SpawnCamp:
            return MainController.Instance.CampsContainer.CreateAndInit(card.Code, Guid);
          case CardSpellEffect.SpawnUnit:
            // The buffer is built once per tile, so repeated SpawnUnit drags return the same
            // OrxPrefab.
            if (this.SpawnObjectBuffer == null)
            {
              this.SpawnObjectBuffer = new GameObject();
              this.SpawnObjectBuffer.transform.position = MapHelper.ConvertToMapPoint(Tile.Location);
              this.SpawnObjectBuffer.SetActive(false);
              this.SpawnObjectBuffer.AddComponent<SceneMain.Prefabs.Units.OrxPrefab>();
            }
            return SpawnObjectBuffer.GetComponent<SceneMain.Prefabs.Units.OrxPrefab>();
          default:
            // Any spell effect other than SpawnCamp or SpawnUnit throws.
            throw (new Exception("Invalid CardSpellEffect"));
        }
      }
      // Returns this only if the calls above switched the tile into Draft; otherwise returns null.
      return CurrentMode != Mode.Draft ? null : this;
    }
    #endregion

    #region Selection On Click

    public void OnClick_Select() => Select();

    public void Select()
    {
      // Records the clicked location, then clears any global selection.
      MainController.Instance.LastTileOnClick = this.Guid;
      GlobalSelectObserver.ClearSelection();
    }

    #endregion

    #region Draft

    // Confirm Button
    public void OnClick_Confirm() => ConfirmInner();

    /// <summary>
    /// Cycles through the allowed rotations and wraps around: with 3 rotations the index goes 2 → 3
    /// → 0. UpdateView then turns the previews and requests the drafts again.
    /// </summary>
    public void OnClick_Rotate()
    {
      if (_draftSuitableRotations.Length == 0) { return; }

      _draftRotationIndex++;
      if (_draftRotationIndex >= _draftSuitableRotations.Length)
      { _draftRotationIndex = 0; }

      UpdateView();
    }

    public void SelectLocal()
    {
      if (CurrentMode == Mode.Suitable)
      {
        CurrentMode = Mode.Draft;
        UpdateView();
      }
    }

    public void DeselectLocal()
    {
      if (CurrentMode == Mode.Draft)
      {
        CurrentMode = Mode.Suitable;
        UpdateView();
      }
    }

    public void Deselect()
    {
      MainController.Instance.TileController.ClearSuitableLocations();
      MainController.Instance.TileController.ClearAreaEffectLocations();
      HighlightController.Clear();
    }

    public void SetCardDraft(CardRotation[] suitableRotations, string cardCode)
    {
      // A second call while already drafting is ignored and keeps the current rotation.
      if (CurrentMode == Mode.Draft) { return; }
      // At least one rotation is required, because DraftCardRotation and UpdateView index into the
      // array.
      if (suitableRotations.Length == 0) { throw new System.Exception("TilePrefab: No suitable rotations!"); }

      _draftModel = GameDataManager.Tiles[cardCode];
      _draftSuitableRotations = suitableRotations;
      _draftRotationIndex = 0;
      var castleParts = new List<BuildingModel>();

      castleParts.AddRange(_draftModel.CastleParts);
      castleParts.AddRange(_draftModel.InnerBuildings);

      // BuildingController returns the draft prefabs it draws itself for this model, rotation and
      // location.
      _draftPrefabs = MainController.Instance.BuildingController
        .ResetDrafts(_draftModel, _draftSuitableRotations[_draftRotationIndex], Guid);

      foreach (var castlePart in castleParts)
      {
        // Skips parts already covered by a returned draft, so each part is previewed once. For
        // example, with parts A and B and a returned draft for A, only B gets a local preview.
        if (_draftPrefabs.Any(x => x.Building.Model.Code == castlePart.Code)) { continue; }

        var childPrefab = Instantiate(BuildingDraftPrefab, transform);
        childPrefab.Init(castlePart, _draftSuitableRotations[_draftRotationIndex]);
        _castlePartDraftPrefabs.Add(childPrefab);
      }

      MainController.Instance.TileController.LocalSelectObserver.Select(Guid);
      CurrentMode = Mode.Draft;
      UpdateView();


      //--------- Show Tower Zone -------------//
      if (_castlePartDraftPrefabs.Any() || _draftPrefabs.Any())
      {
        // The area zone is computed from the first BuildingController draft if there is one,
        // otherwise from the first local preview.
        IBuildingModel model = !_draftPrefabs.Any() ? _castlePartDraftPrefabs[0].Model : _draftPrefabs[0].Building.Model;
        var areaEffect = MainController.Instance.Stage.GetAreaEffectLocations(Guid, model);
        MainController.Instance.TileController.HighlightAreaEffectLocations(areaEffect);

      }
    }
    #endregion

    #region Suitable Draw
    void UpdateView()
    {
      // SetActive(false) hides each preview at once, because Unity's Destroy only takes effect at
      // the end of the frame.
      if (_castlePartDraftPrefabs.Any() && CurrentMode != Mode.Draft)
      {
        foreach (var childPrefab in _castlePartDraftPrefabs)
        {
          childPrefab.gameObject.SetActive(false);
          Destroy(childPrefab.gameObject);
        }
        _castlePartDraftPrefabs.Clear();
      }

      if (_draftPrefabs.Any() && CurrentMode != Mode.Draft)
      {
        _draftPrefabs.Clear();
        MainController.Instance.BuildingController.HideDrafts();
      }

      switch (CurrentMode)
      {
        case Mode.Neutral:
          Image.sprite = AssetBundleLoader.GetSprite(GameDataManager.Settings.DefaultSpriteImage);
          break;

        // Set Sprite and Suitable for Empty or Suitable
        case Mode.Empty:
        case Mode.Suitable:
          Image.sprite = AssetBundleLoader.GetSprite(_settingsNeutralSpriteImage);
          break;

        // Sets the seasonal ground sprite and picks a road overlay from the current rotation and
        // the card's sides. Drafts are requested again on every Draft redraw, so a rotation change
        // reaches BuildingController.
        case Mode.Draft:


          Image.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetNeutralSettledSpriteName(MainController.Instance.CurrentMap.Season));
          if (_draftModel.Sides.Contains(GroundType.Road))
          {
            RoadImage.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetDraftRoadSpriteName(_draftSuitableRotations[_draftRotationIndex], _draftModel.Sides));
          }
          else { RoadImage.sprite = null; }

          foreach (var draftPrefab in _castlePartDraftPrefabs)
          { draftPrefab.OnRotate(_draftSuitableRotations[_draftRotationIndex]); }

          _draftPrefabs = MainController.Instance.BuildingController.ResetDrafts(_draftModel,
         _draftSuitableRotations[_draftRotationIndex], Guid);
          break;

        case Mode.Settled:
        case Mode.SettledSuitable:
          Image.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetNeutralSettledSpriteName(MainController.Instance.CurrentMap.Season));
          break;

        default:
          // A mode without a case here throws instead of leaving a stale sprite.
          throw new ArgumentOutOfRangeException($"Selected _tileState {CurrentMode} is not supported by UpdateTileState Draw");
      }

      // Suitable SpriteRenderer
      var suitableVisible = CurrentMode == Mode.Suitable;
      // The suitable frame shows for both Suitable and SettledSuitable, but side markers are drawn
      // only for Suitable.
      Suitable.gameObject.SetActive(suitableVisible || CurrentMode == Mode.SettledSuitable);
      if (suitableVisible)
      {
        var dict = MainController.Instance.Stage.Tiles;
        // Each side index is paired with the neighbour's facing edge: side 0 is the top
        // neighbour's Bottom edge, side 1 is the right neighbour's Left edge, and so on.
        ShowSideSuitable(dict, Guid.GetTop(), 0, Direction.Bottom);
        ShowSideSuitable(dict, Guid.GetRight(), 1, Direction.Left);
        ShowSideSuitable(dict, Guid.GetBottom(), 2, Direction.Top);
        ShowSideSuitable(dict, Guid.GetLeft(), 3, Direction.Right);
      }
      else
      {
        // Any mode other than Suitable hides all side markers.
        foreach (var castleSide in SuitableCastleSides)
        { castleSide.gameObject.SetActive(false); }
        foreach (var roadSide in SuitableRoadSides)
        { roadSide.gameObject.SetActive(false); }
        foreach (var fieldSide in SuitableFieldSides)
        { fieldSide.gameObject.SetActive(false); }
      }

      RoadImage.gameObject.SetActive(CurrentMode == Mode.Draft);
      ConfirmWindow.SetActive(CurrentMode == Mode.Draft);

      // Colour code 1 outlines the tile and each draft preview while drafting.
      if (CurrentMode == Mode.Draft)
      {
        TurnSelectedEffectOn(1);

        foreach (var child in _draftPrefabs)
        {
          child.TurnSelectedEffectOn(1);
        }
      }
      else
      {
        TurnSelectedEffectOff();

        foreach (var child in _draftPrefabs)
        {
          child.TurnSelectedEffectOff();
        }
      }

      // Rotate Button
      RotateButton.SetActive(CurrentMode == Mode.Draft && _draftSuitableRotations.Length > 1);
    }
    #endregion

    #region Fog
    /// <summary>
    /// Only Empty tiles, and Neutral tiles without a living vault building, can be fogged; any
    /// other tile hides its fog. `&amp;&amp;` binds tighter than `||` in the condition.
    /// </summary>
    public void DrawFog()
    {
      if (!(CurrentMode == Mode.Empty ||
         CurrentMode == Mode.Neutral && !Tile.Buildings.Any(x => x.IsAlive() && x.Model.Type.IsVault())))
      { Fog.gameObject.SetActive(false); return; }

      // Finds the smallest straight-line grid distance to a Settled tile or to a Neutral tile with
      // a living vault, skipping this tile itself.
      float? minDistance = null;
      foreach (var tileOnMap in MainController.Instance.TileController.Items)
      {
        if (tileOnMap.Key == Guid) { continue; }
        if (tileOnMap.Value.CurrentMode == Mode.Settled ||
            (tileOnMap.Value.CurrentMode == Mode.Neutral && tileOnMap.Value.Tile.Buildings.Any(x => x.IsAlive() && x.Model.Type.IsVault())))
        {
          Vector2 tileOnMapLocation = new Vector2(tileOnMap.Key.X, tileOnMap.Key.Y);
          Vector2 thisLocation = new Vector2(Guid.X, Guid.Y);
          var thisDistance = Vector2.Distance(tileOnMapLocation, thisLocation); // get Vector2 distance from other all tileOnMap
          if (!minDistance.HasValue) { minDistance = thisDistance; }
          else if (thisDistance < minDistance) { minDistance = thisDistance; }
        }
      }

      var imageName = string.Empty;
      var displayFog = false;
      // Min distance -> find Image
      var defaultFogOpenSize = GameDataManager.Settings.DefaultFogOpenSize;
      // Example with DefaultFogOpenSize 5: a distance of 6 gives "fog2"; 4.5 is above 4, so it
      // gives "fog1" about 30% of the time (Random.value > 0.7); 4 or less gives no fog. With no
      // qualifying tile, minDistance stays null, both comparisons are false, and no fog shows.
      if (minDistance > defaultFogOpenSize) { displayFog = true; imageName = "fog2"; }
      else if (minDistance > defaultFogOpenSize * 0.8 && UnityEngine.Random.value > 0.7)
      { displayFog = true; imageName = "fog1"; }

      if (displayFog)
      { Fog.sprite = AssetBundleLoader.GetSprite(imageName); }

      Fog.gameObject.SetActive(displayFog);
    }
    #endregion

    // Shared
    #region ShowSideSuitable
    void ShowSideSuitable(Dictionary<Point, Tile> tiles, Point nbrPoint, int sideIndex, Direction direction)
    {
      // A missing or empty neighbour adds no marker, and neither does a ground type other than
      // Road, Castle or Field.
      if (tiles.ContainsKey(nbrPoint) && !tiles[nbrPoint].IsEmpty)
      {
        // Reads the ground type on the neighbour's edge that faces this tile, taking the
        // neighbour's rotation into account.
        switch (tiles[nbrPoint].TileModel.GetGroundType(tiles[nbrPoint].CardRotation, (int)direction))
        {
          case GroundType.Road:
            SuitableRoadSides[sideIndex].gameObject.SetActive(true);
            break;
          case GroundType.Castle:
            SuitableCastleSides[sideIndex].gameObject.SetActive(true);
            break;
          case GroundType.Field:
            SuitableFieldSides[sideIndex].gameObject.SetActive(true);
            break;
        }
      }
    }
    #endregion

    #region TryAutoConfirm
    /// <summary>
    /// Auto-confirms only a draft with exactly one allowed rotation, since the player then has
    /// nothing left to choose.
    /// </summary>
    public bool TryAutoConfirm(CardModel card)
    {
      if (CurrentMode == Mode.Draft && _draftSuitableRotations.Length == 1)
      {
        ConfirmInner();
        return true;
      }
      return false;
    }
    #endregion

    #region Confirm
    /// <summary>
    /// Order of steps: MainController confirms the location, the hand is unblocked, OnSettled
    /// subscribers run, and in Winter the zone check reads Tile.Location, so Tile must be set by
    /// then.
    /// </summary>
    void ConfirmInner()
    {
      MainController.Instance.OnCardLocationConfirmed(this);
      MainController.Instance.HandController.UnblockAllCardInHand();

      OnSettled?.Invoke();

      if (MainController.Instance.CurrentMap.Season == Season.Winter)
      { MainController.Instance.SurfaceController.CheckWinterZone(Tile.Location); }
    }

    public event Settled OnSettled;
    public delegate void Settled();
    #endregion

    #region Clear
    /// <summary>
    /// Removes the buildings and returns the tile to Empty; the Tile field itself is not reset.
    /// </summary>
    public void Clear()
    {
      MainController.Instance.BuildingController.RemoveBuildings(_buildingPrefabs);
      _buildingPrefabs.Clear();

      CurrentMode = Mode.Empty;
      UpdateView();
    }
    #endregion

    public enum Mode
    {
      Empty,            // tile is empty
      Suitable,         // to display Suitable images
      Draft,            // Players are planning their ground card move
      Settled,          // Tile is settled by Player
      SettledSuitable,  // Additional view on settled to display after the spell card move
      /// <summary>
      /// Tile whose model is neutral; set by InitSettledInternal and drawn with the default sprite.
      /// </summary>
      Neutral
    }
  }
}
