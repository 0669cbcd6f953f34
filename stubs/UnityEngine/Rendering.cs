/*
 * Stand-in for the engine's rendering parts (UnityEngine): Camera (orthographic maths only),
 * Animator (triggers and played states kept as state; no clips and no animation events),
 * SpriteRenderer, Sprite and Texture2D, whose ReadPixels sees a blank black screen and whose
 * EncodeToPNG writes a valid PNG. Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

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

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
				for (int row = height - 1; row >= 0; row--) {
					z.WriteByte(0);
					z.Write(pixels, row * width * 4, width * 4);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", BigEndian(width, height, 0x08060000, 0), 13);
			Chunk(png, "IDAT", raw.ToArray(), (int)raw.Length);
			Chunk(png, "IEND", new byte[0], 0);
			return png.ToArray();
		}

		static byte[] BigEndian(params int[] values)
		{
			byte[] b = new byte[values.Length * 4];
			for (int i = 0; i < values.Length; i++) {
				for (int k = 0; k < 4; k++) b[i * 4 + k] = (byte)(values[i] >> (24 - 8 * k));
			}
			return b;
		}

		static void Chunk(Stream s, string type, byte[] data, int length)
		{
			byte[] body = new byte[4 + length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, length);
			s.Write(BigEndian(length), 0, 4);
			s.Write(body, 0, body.Length);
			s.Write(BigEndian((int)Crc(body)), 0, 4);
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data) {
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return ~c;
		}
	}
}
