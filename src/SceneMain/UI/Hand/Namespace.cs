// Declares the namespace SceneMain.UI.Hand, which HandCardPrefab imports; it uses nothing from it.
namespace SceneMain.UI.Hand
{
}
