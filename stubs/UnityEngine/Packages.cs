// Stand-in for the DOTween and Anima2D packages: only the names the game refers to.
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
