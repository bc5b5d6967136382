// Stand-in for DOTween (DG.Tweening). The game's code names the namespace but calls none of its
// members, so only the entry class stands here.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
