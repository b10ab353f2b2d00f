// Stand-in for Unity's engine: the UnityEngineInternal namespace, which the game names in a using
// and takes nothing from; one empty public type makes the namespace exist.
namespace UnityEngineInternal
{
    public static class NamespacePlaceholder { }
}
