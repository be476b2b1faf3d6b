/*
 * Adds nothing to BaseUnitModel, so every member of a warrior comes from that base class.
 */
namespace GameData
{
    public class WarriorModel : BaseUnitModel
    {
    }
}
