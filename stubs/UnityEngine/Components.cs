// Stand-in for Unity 3.x's audio, animation, particle, rendering and camera components, written from
// the game's call sites: plain state holders (Play sets isPlaying and the clip, a Material keeps what is
// set on it) and a pinhole camera for the two screen conversions the game makes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying;
		public AudioClip lastOneShot;

		public void Play()
		{
			isPlaying = enabled && clip != null;
		}

		/// <summary>As in Unity, a source turned back on plays its clip when it plays on awake.</summary>
		internal override void OnEnabled()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			PlayOneShot(oneShot, 1);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (enabled)
			{
				lastOneShot = oneShot;
			}
		}
	}

	public class Animation : Behaviour
	{
		public string playing;
		public bool isPlaying;

		public bool Play()
		{
			return Play("");
		}

		/// <summary>
		/// Always answers true in this stub; Unity answers false when the component has no clip of
		/// that name.
		/// </summary>
		public bool Play(string animationName)
		{
			playing = animationName;
			isPlaying = true;
			return true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Does nothing in this stub; Unity's Clear removes every particle the system has emitted.
		/// </summary>
		public void Clear()
		{
		}
	}

	public class Material : Object
	{
		/// <summary>
		/// Kept apart from values here; in Unity color is the "_Color" property, so
		/// SetColor("_Color", c) changes it too.
		/// </summary>
		public Color color = Color.white;
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetFloat(string propertyName, float value)
		{
			values[propertyName] = value;
		}

		public void SetColor(string propertyName, Color value)
		{
			values[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 value)
		{
			values[propertyName] = value;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material ownMaterial;

		public Material material
		{
			get
			{
				// A first read gives a blank new material in this stub, whereas Unity gives a copy
				// of the renderer's shared material.
				if (ownMaterial == null)
				{
					ownMaterial = new Material();
				}
				return ownMaterial;
			}
			set { ownMaterial = value; }
		}
	}

	/// <summary>Shader globals, kept as set.</summary>
	public static class Shader
	{
		public static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public static void SetGlobalColor(string propertyName, Color color)
		{
			globals[propertyName] = color;
		}

		public static void SetGlobalFloat(string propertyName, float value)
		{
			globals[propertyName] = value;
		}

		public static void SetGlobalVector(string propertyName, Vector4 value)
		{
			globals[propertyName] = value;
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	/// <summary>A pinhole camera over the whole screen.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(Screen.width * 0.5f + p.x / p.z * f, Screen.height * 0.5f + p.y / p.z * f, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 p = new Vector3((position.x - Screen.width * 0.5f) * position.z / f, (position.y - Screen.height * 0.5f) * position.z / f, position.z);
			return transform.TransformPoint(p);
		}
	}

	public struct LayerMask
	{
		private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "HUD" };

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(layers, layerName);
		}
	}
}
