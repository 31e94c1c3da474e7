// Stand-in for DOTween (not the real library): only the namespace, for a `using DG.Tweening;` whose file uses nothing from it.
namespace DG.Tweening
{
    // A namespace reaches another assembly only through a type in it.
    internal static class NamespacePlaceholder { }
}
