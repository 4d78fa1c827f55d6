// Stand-in for UnityEngine.PostProcessing.PostProcessingBehaviour: a camera's post effects, here only switched on and off.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
    }
}
