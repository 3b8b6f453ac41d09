// Stands in for the Unity engine's built-in components and assets: Camera, Renderer, Material, textures, audio, GUI.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5, fieldOfView = 60, depth, nearClipPlane = 0.3f, farClipPlane = 1000;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main
		{
			get
			{
				Camera[] all = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Camera>()).Where(c => c.enabled).ToArray();
				// Falls back to any enabled camera when none is tagged MainCamera; Unity gives
				// null then.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}
		public float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect;
			// Always projects orthographically along z and ignores rotation, unlike Unity for
			// perspective or rotated cameras.
			return new Vector3(r.x + (p.x - c.x + w) / (2 * w) * r.width, r.y + (p.y - c.y + h) / (2 * h) * r.height, p.z - c.z);
		}
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get { return on; } set { on = value; } }
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
		public Material() { }
		public Material(Material m) { name = m.name; color = m.color; mainTexture = m.mainTexture; mainTextureOffset = m.mainTextureOffset; mainTextureScale = m.mainTextureScale; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		bool playing;
		internal bool awoken;
		float end;
		public bool isPlaying { get { return playing && (loop || Time.time < end); } }
		public void Play() { playing = true; end = Time.time + (clip == null ? 0 : clip.length); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
		public AudioClip lastOneShot;
		/// <summary>
		/// Only records the clip in lastOneShot; Unity plays it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	// The host calls OnGUI once a frame, as the repaint event.
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public enum EventType { Repaint }

	public static class GUI
	{
		public static int depth;
		public static Color color = Color.white;
		/// <summary>
		/// Always false, and TextField returns its text unchanged; Unity reports clicks and edits.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
	}
}
