// Stand-in for UnityEngine.Camera: the projection of an orthographic camera (every camera of this
// 2D game is one) at its transform onto its rect of the 1280x720 screen (Screen); nothing is
// rendered.
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// The first enabled camera of an active object tagged "MainCamera".
		public static Camera main {
			get {
				return GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>())
					.FirstOrDefault(c => c != null && c.enabled);
			}
		}

		float pixelWidth { get { return rect.width * Screen.width; } }
		float pixelHeight { get { return rect.height * Screen.height; } }
		public float aspect { get { return pixelHeight == 0 ? 0f : pixelWidth / pixelHeight; } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographicSize, w = h * aspect;
			float nx = w == 0 ? 0 : local.x / w, ny = h == 0 ? 0 : local.y / h;
			return new Vector3(rect.x * Screen.width + (nx + 1f) * 0.5f * pixelWidth, rect.y * Screen.height + (ny + 1f) * 0.5f * pixelHeight, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float h = orthographicSize, w = h * aspect;
			float nx = pixelWidth == 0 ? 0 : (position.x - rect.x * Screen.width) / pixelWidth * 2f - 1f;
			float ny = pixelHeight == 0 ? 0 : (position.y - rect.y * Screen.height) / pixelHeight * 2f - 1f;
			return transform.position + transform.rotation * new Vector3(nx * w, ny * h, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, transform.forward);
		}
	}
}
