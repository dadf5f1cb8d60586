// Stand-in for the DOTween and Anima2D packages: the DG.Tweening namespace that the game names (nothing in it is called)
// and an IkLimb2D whose UpdateIK solves nothing, so a weapon keeps its aim.
namespace DG.Tweening
{
    internal class Placeholder { }
}

namespace Anima2D
{
    public class IkLimb2D : UnityEngine.MonoBehaviour
    {
        public void UpdateIK() { }
    }
}
