/*
 * Stand-in for the engine's rendering parts (UnityEngine): Camera (orthographic maths only),
 * Animator (triggers and played states kept as state; no clips and no animation events),
 * SpriteRenderer, Sprite and Texture2D, whose ReadPixels sees a blank black screen and whose
 * EncodeToPNG writes a valid PNG through the served package StbImageWriteSharp. Nothing is drawn.
 */
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum DepthTextureMode { None }
	public enum RenderingPath { VertexLit }
	public enum CameraClearFlags { SolidColor }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float depth;
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public float nearClipPlane = 0.3f;
		public int cullingMask = -1;
		public DepthTextureMode depthTextureMode;
		public Color backgroundColor;
		public RenderingPath renderingPath;
		public CameraClearFlags clearFlags;
		public bool useOcclusionCulling = true;

		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float vx = (position.x - rect.x * Screen.width) / (rect.width * Screen.width);
			float vy = (position.y - rect.y * Screen.height) / (rect.height * Screen.height);
			Vector3 c = transform.position;
			return new Vector3(c.x + (vx - 0.5f) * 2 * orthographicSize * aspect, c.y + (vy - 0.5f) * 2 * orthographicSize, c.z + position.z);
		}
	}

	public class Animator : Behaviour
	{
		internal List<string> triggers = new List<string>();
		internal string state;

		public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }

		public void ResetTrigger(string name) { triggers.Remove(name); }

		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Object
	{
		readonly int width, height;
		readonly byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}

		// The stand-in's screen is blank: opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int i = 3; i < pixels.Length; i += 4) pixels[i] = 255;
		}

		public void Apply() { }

		// Rows are kept bottom-up, as the engine keeps them; the served encoder writes them top-down.
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			StbImageWrite.stbi_flip_vertically_on_write(1);
			new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}
	}
}
