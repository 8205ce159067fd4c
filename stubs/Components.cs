// Stand-in for the Unity engine's assets and built-in components that the game's scripts use:
// sprites, clips, textures, sound sources, animators and 2D physics bodies. Nothing is drawn or
// heard: a sound that plays is written to the log.
using System.Collections.Generic;

namespace UnityEngine {

	public class Sprite : Object {}

	public class AudioClip : Object {}

	public class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height){ this.width = width; this.height = height; }

		/// <summary>Loads a PNG image: its size is read from the header; nothing is decoded for drawing.</summary>
		public bool LoadImage(byte[] data){
			if(data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G'){ return false; }
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play(){ isPlaying = clip != null; if(clip){ Debug.Log("(music) " + clip.name); } }
		public void Stop(){ isPlaying = false; }
		public void PlayOneShot(AudioClip clip){ if(clip){ Debug.Log("(sound) " + clip.name); } }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value){ Bools[name] = value; }
		public bool GetBool(string name){ return Bools.TryGetValue(name, out bool Value) && Value; }
	}

	/// <summary>Falls under gravity each frame while not kinematic.</summary>
	public class Rigidbody2D : Component {
		public bool isKinematic;
		public Vector2 velocity;
	}

	/// <summary>A box of the given size around its object's position.</summary>
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 size = new Vector2(1, 1);
	}

	public class SpriteRenderer : Behaviour {}
}
