// Stands in for the YG plug-in's namespace, which Car.cs imports and uses nothing from. A namespace exists
// in a compiled library only through a type, so it holds one empty internal type.
namespace YG
{
    internal static class Plugin { }
}
