// Stand-in for the Unity engine: UnityEngine.UI.Text, a label component holding its text (nothing is drawn).
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		[SerializeField] protected string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}
}
