// Stands in for the engine's advertisements package: imported by sceneObjectsManager.cs but nothing
// of it is used, so only the namespace is declared.
namespace UnityEngine.Advertisements
{
    internal static class AdvertisementsPlaceholder { }
}
