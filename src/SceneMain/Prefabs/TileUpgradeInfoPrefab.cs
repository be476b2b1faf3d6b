/*
 * Shows one perk in a castle upgrade window. Init binds the perk and window and starts the stack
 * count at 1. Clicks go to the window's TrySelectUpgrade, and Select, Deselect and Activate toggle
 * the markers. The stack label is redrawn by AddPerkCount and Activate.
 */
using SceneMain.Windows;
using GameData;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain.Prefabs
{
  public class TileUpgradeInfoPrefab : MonoBehaviour
  {
    CastleUpgradeWindow _castleUpgradeWindow;

    public PerkModel PerkModel { get; private set; }
    public bool IsActivated { get; private set; }

    public Image Image;
    public GameObject Selected;
    public GameObject NotActivated;
    public Text PerkStack;
    private int _perkStack = 0;

    public void Init(CastleUpgradeWindow window, PerkModel perk)
    {
      PerkModel = perk;
      Image.sprite = AssetBundleLoader.GetSprite(perk.Image);

      _castleUpgradeWindow = window;
      // The label is not written here, so it first shows after Activate or AddPerkCount.
      _perkStack = 1;
    }

    public void OnClick_Select() { _castleUpgradeWindow.TrySelectUpgrade(this); }
    public void Select() { Selected.SetActive(true); }
    public void Deselect() { Selected.SetActive(false); }
    public void Activate()
    {
      IsActivated = true;
      UpdateView();
    }

    void UpdateView()
    {
      UpdateStackCount();
      NotActivated.SetActive(!IsActivated);
    }
    public void AddPerkCount()
    {
      _perkStack++;
      UpdateStackCount();
    }
    public void UpdateStackCount()
    {
      // For example, a stack of 3 shows "x3".
      PerkStack.text = $"x{_perkStack}";
    }
  }
}
