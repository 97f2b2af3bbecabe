// Stand-in for Demigiant's DOTween: the DG.Tweening namespace UIContextViewMenu imports. The game's
// files call no tween in it, so it holds only the DOTween class.
namespace DG.Tweening
{
    /// <summary>
    /// Empty, unlike DOTween, which offers tween methods.
    /// </summary>
    public static class DOTween
    {
    }
}
