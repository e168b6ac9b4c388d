// Stand-in for Unity's engine (UnityEngine): materials and shaders (bookkeeping; nothing is drawn).
using System;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		Shader(string name) { this.name = name; }

		/// <summary>Any name gives a shader of that name; there are no shader files here.</summary>
		public static Shader Find(string name) { return new Shader(name); }
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
			color = Color.white;
		}

		/// <summary>A copy of source (name, shader, colour and texture).</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public Shader shader { get; set; }
		/// <summary>The main colour ("_Color"); white for a new material.</summary>
		public Color color { get; set; }
		/// <summary>The main texture ("_MainTex").</summary>
		public Texture mainTexture { get; set; }
	}
}
