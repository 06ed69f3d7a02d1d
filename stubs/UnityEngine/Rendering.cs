// Stand-ins for the engine's rendering components and settings: Renderer, MeshRenderer,
// SkinnedMeshRenderer, MeshFilter, Light, RenderSettings, QualitySettings and
// StaticBatchingUtility. Nothing is drawn: they keep the values they are given.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material shared;

		public Renderer()
		{
			enabled = true;
			castShadows = true;
			receiveShadows = true;
		}

		public bool enabled { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; }
		}

		/// <summary>This renderer's own material: on first access a copy of the shared material
		/// (named "... (Instance)"), which then becomes the shared one, as in the engine. Setting
		/// it sets the shared material.</summary>
		public Material material
		{
			get
			{
				if (shared == null || !ReferenceEquals(shared.instanceOwner, this))
				{
					Material instance = shared != null ? new Material(shared) : new Material(Shader.Find("Standard"));
					instance.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
					instance.instanceOwner = this;
					shared = instance;
				}
				return shared;
			}
			set { shared = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		private Mesh filterMesh;

		/// <summary>This filter's own mesh: an empty one if none is set, or a copy of a mesh that
		/// another filter owns, as the engine instantiates a shared mesh on first access. A mesh
		/// assigned here becomes this filter's own.</summary>
		public Mesh mesh
		{
			get
			{
				if (filterMesh == null || !ReferenceEquals(filterMesh.instanceOwner, this))
				{
					Mesh instance = filterMesh != null ? new Mesh(filterMesh) : new Mesh();
					instance.instanceOwner = this;
					filterMesh = instance;
				}
				return filterMesh;
			}
			set
			{
				filterMesh = value;
				if (value != null)
					value.instanceOwner = this;
			}
		}
	}

	public class Light : Behaviour
	{
		public Light()
		{
			color = Color.white;
			intensity = 1f;
		}

		public Color color { get; set; }
		public float intensity { get; set; }
	}

	public static class RenderSettings
	{
		static RenderSettings()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogStartDistance = 0f;
			fogEndDistance = 300f;
		}

		public static Color ambientLight { get; set; }
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	/// <summary>The game's quality levels (Options looks them up by these names); the level is
	/// only kept.</summary>
	public static class QualitySettings
	{
		private static readonly string[] levelNames = { "MobileLow", "MobileHigh", "MobileFantastic" };
		private static int level;

		public static string[] names { get { return (string[])levelNames.Clone(); } }

		public static int GetQualityLevel() { return level; }

		/// <summary>An index outside the list is ignored.</summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index >= 0 && index < levelNames.Length)
				level = index;
		}

		/// <summary>A new run starts on the first level, as a new process does.</summary>
		internal static void Reset() { level = 0; }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>Nothing is drawn, so there is nothing to batch.</summary>
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
