// Declares the namespace UI, which GoldGeneratorPrefab, OrxPrefab and WarriorPrefab import; they use nothing from it.
namespace UI
{
}
