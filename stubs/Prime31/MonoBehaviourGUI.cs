// Stands in for the Prime31 plug-ins' MonoBehaviourGUI base class (the game's _GameCenterManager derives from it and uses nothing of it).
namespace Prime31
{
	public class MonoBehaviourGUI : UnityEngine.MonoBehaviour
	{
	}
}
