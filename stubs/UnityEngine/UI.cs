// Stand-in for the engine's UI text component (UnityEngine.UI.Text). Nothing is drawn: it keeps
// its text.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; }
	}
}
