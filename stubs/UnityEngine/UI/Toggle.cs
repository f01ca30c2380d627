// Stand-in for UnityEngine.UI's Toggle: an on/off switch the scene sets and the scripts read;
// nothing is drawn or clicked.
namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour
	{
		public bool isOn = true;
	}
}
