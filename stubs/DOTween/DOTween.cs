// Stand-in for DOTween (DG.Tweening): the game imports the namespace and uses nothing from it;
// one type keeps the namespace in the assembly.
namespace DG.Tweening
{
    public enum Ease { Linear }
}
