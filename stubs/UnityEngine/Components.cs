// Stand-in for the Unity engine: the engine's components, assets and UI. Art and sound are names
// only: nothing is drawn or heard, but sound keeps its length in game time.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; }
	}

	public class AudioSource : Component
	{
		private float m_time;
		private bool m_started;

		public AudioClip clip { get; set; }

		public float pitch { get; set; } = 1f;

		public bool isPlaying
		{
			get { return m_started && clip != null && m_time < clip.length; }
		}

		public void Play()
		{
			m_started = true;
			m_time = 0f;
		}

		/// <summary>
		/// Playback time ignores pitch here, unlike Unity, where pitch sets the playback speed.
		/// </summary>
		internal override void Advance(float deltaTime)
		{
			m_time += deltaTime;
		}
	}

	public enum RigidbodyConstraints2D
	{
		FreezeAll = 7
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }

		public RigidbodyConstraints2D constraints { get; set; }

		/// <summary>
		/// Only velocity moves the body here, without Unity's gravity or collisions, and
		/// constraints other than FreezeAll do nothing.
		/// </summary>
		internal override void Advance(float deltaTime)
		{
			if (constraints != RigidbodyConstraints2D.FreezeAll)
			{
				Vector3 position = transform.position;
				transform.position = new Vector3(position.x + velocity.x * deltaTime, position.y + velocity.y * deltaTime);
			}
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }

		public bool flipX { get; set; }
	}

	public class CanvasRenderer : Component
	{
		private float m_alpha = 1f;

		public void SetAlpha(float alpha)
		{
			m_alpha = alpha;
		}

		public float GetAlpha()
		{
			return m_alpha;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		public float fillAmount { get; set; } = 1f;
	}

	public class Text : Graphic
	{
	}
}
