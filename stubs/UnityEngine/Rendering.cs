// Stand-in for Unity's rendering data types (Texture, Texture2D, Sprite, Material, Renderer,
// MeshRenderer) and Gizmos: they keep the values set on them; nothing is drawn.
namespace UnityEngine {
	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public class Sprite : Object {
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		public Material sharedMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MeshRenderer : Renderer {
	}

	/// Editor drawing aids: there is no scene view, so they draw nothing.
	public static class Gizmos {
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
