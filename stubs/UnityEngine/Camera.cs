// Stand-in for the engine's Camera. Nothing is rendered. The projection is a simple one:
// orthographic along the camera's forward axis, its right and up axes spanning the view,
// orthographicSize world units from the centre to the top edge, spread over the camera's rect of
// the screen (Screen.width x Screen.height). ScreenPointToRay is its exact inverse (a ray along the
// forward axis), so a screen point taken from a world point leads back to it.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public Camera()
		{
			backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
			clearFlags = CameraClearFlags.Skybox;
			orthographicSize = 5f;
			rect = new Rect(0f, 0f, 1f, 1f);
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				Camera[] cameras = Object.FindObjectsOfType<Camera>();
				for (int i = 0; i < cameras.Length; i++)
				{
					Camera cam = cameras[i];
					if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.tag == "MainCamera")
						return cam;
				}
				return null;
			}
		}

		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public float orthographicSize { get; set; }
		/// <summary>The part of the screen the camera covers, in viewport units (0..1).</summary>
		public Rect rect { get; set; }

		/// <summary>No renderer here: nothing is drawn.</summary>
		public void Render() { }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			Quaternion q = transform.rotation;
			return new Vector3(
				0.5f + Vector3.Dot(d, q * Vector3.right) / (2f * orthographicSize * Aspect()),
				0.5f + Vector3.Dot(d, q * Vector3.up) / (2f * orthographicSize),
				Vector3.Dot(d, q * Vector3.forward));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = rect;
			return new Vector3(
				(r.x + position.x * r.width) * Screen.width,
				(r.y + position.y * r.height) * Screen.height,
				position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>A ray along the camera's forward axis through the point of its plane under the
		/// screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = rect;
			float vx = r.width != 0f ? (position.x / Screen.width - r.x) / r.width : 0.5f;
			float vy = r.height != 0f ? (position.y / Screen.height - r.y) / r.height : 0.5f;
			Quaternion q = transform.rotation;
			Vector3 offset = new Vector3((vx - 0.5f) * 2f * orthographicSize * Aspect(), (vy - 0.5f) * 2f * orthographicSize, 0f);
			return new Ray(transform.position + q * offset, q * Vector3.forward);
		}

		private float Aspect()
		{
			Rect r = rect;
			float w = r.width * Screen.width;
			float h = r.height * Screen.height;
			return h > 0f ? w / h : 1f;
		}
	}
}
