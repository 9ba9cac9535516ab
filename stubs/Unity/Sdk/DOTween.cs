// Stand-in for DOTween (DG.Tweening): namespace only: nothing in the build calls it.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
