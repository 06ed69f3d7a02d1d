// Stand-ins for the engine's asset types (SKELETON: the engine-components helper implements them).
namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class AudioClip : Object { }

	public class Shader : Object { }

	public class Material : Object
	{
		public Material(Shader shader) { }
		public Material(Material source) { }
	}
}
