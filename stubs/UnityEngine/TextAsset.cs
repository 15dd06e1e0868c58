// Stand-in for UnityEngine.TextAsset: a text file asset (in Resources JSON: "text").
namespace UnityEngine {
	public class TextAsset : Object {
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } private set { m_Text = value ?? ""; } }
	}
}
