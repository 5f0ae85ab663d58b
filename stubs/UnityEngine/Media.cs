// Stand-in for the game engine's sound, rendering and effect components (UnityEngine): they keep
// their state (playing, muted, colours, line points, text, emitted particles) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop;
		public float volume = 1f, pitch = 1f;
		bool playing;
		float startedAt;
		public int playCount;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startedAt < clip.length / Mathf.Max(pitch, 0.01f)); }
		}
		public void Play() { playing = true; startedAt = Time.time; playCount++; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip oneShot) { playCount++; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureScale = new Vector2(1, 1);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material own;
		public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
		public Material[] materials { get { return new[] { material }; } }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();
		public int positionCount { get { return points.Count; } }
		public void SetVertexCount(int count)
		{
			while (points.Count < count) points.Add(Vector3.zero);
			if (points.Count > count) points.RemoveRange(count, points.Count - count);
		}
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= points.Count) SetVertexCount(index + 1);
			points[index] = position;
		}
		public Vector3 GetPosition(int index) { return points[index]; }
		/// <summary>
		/// Ignores both widths here; Unity sets the line's start and end width.
		/// </summary>
		public void SetWidth(float start, float end) { }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Animation : Component
	{
		/// <summary>The name of the animation played last.</summary>
		public string lastPlayed;
		public void Play(string name) { lastPlayed = name; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		/// <summary>
		/// Does nothing here, so no particle is emitted; in Unity it spawns particles.
		/// </summary>
		public void Emit() { }
	}

	public class ParticleAnimator : Component
	{
		public bool autodestruct;
	}

	public class Camera : Behaviour
	{
		public static Camera mainCamera
		{
			get
			{
				Camera any = null;
				foreach (GameObject go in World.Snapshot())
				{
					Camera c = go.activeSelf ? go.GetComponent<Camera>() : null;
					if (c == null) continue;
					if (go.tag == "MainCamera") return c;
					// Falling back to the first active camera differs from Unity, which gives null
					// when no enabled camera is tagged MainCamera.
					if (any == null) any = c;
				}
				return any;
			}
		}
		public float GetScreenWidth() { return Screen.width; }
		public float GetScreenHeight() { return Screen.height; }
	}
}
