// Declares the namespace UI.Messengers, which OrxPrefab imports; it uses nothing from it.
namespace UI.Messengers
{
}
