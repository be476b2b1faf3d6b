/*
 * Main-scene states; BuildMain builds a matching screen object for each one.
 */
namespace Core.Enums
{
    public enum SceneState
    {
        Logo,
        Menu,
        SelectLevel,
        Main,
        FractionMenu,
        Settings
    }
}
