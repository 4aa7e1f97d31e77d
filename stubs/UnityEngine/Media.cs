// Stand-in for the Unity engine: renderers, art placeholders, animation and sound. Nothing is drawn and
// there is no sound device: sounds and animator triggers are written to the log.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A blank placeholder for missing art: it only has a name.</summary>
	public class Material : Object { public Material(string name) { this.name = name; } }
	public class Texture : Object { public Texture(string name) { this.name = name; } }
	public class Sprite : Object { public Sprite(string name) { this.name = name; } }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Halo : Behaviour { }

	/// <summary>Legacy animation: plays from CrossFade until Stop.</summary>
	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void CrossFade(string animation) { isPlaying = true; }
		public void Rewind() { }
		public void Sample() { }
		public void Stop() { isPlaying = false; }
	}

	public struct AnimatorStateInfo
	{
		readonly string m_tag;
		public AnimatorStateInfo(string tag) { m_tag = tag; }
		public bool IsTag(string tag) => m_tag == tag;
	}

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>
	/// Triggers are logged and kept. Play moves to a state, calling the state machine behaviours' exit
	/// and enter; a state's tag is its name in lower case ("pressed" for Pressed).
	/// </summary>
	public class Animator : Behaviour
	{
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		public List<string> triggers = new List<string>();
		public string state = "Normal";

		internal override void OnCopied() { triggers = new List<string>(); }

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			Host.Log("[animator] " + gameObject.name + ": " + name);
		}

		public void Play(string stateName)
		{
			foreach (StateMachineBehaviour b in behaviours) b.OnStateExit(this, new AnimatorStateInfo(state.ToLowerInvariant()), 0);
			state = stateName;
			foreach (StateMachineBehaviour b in behaviours) b.OnStateEnter(this, new AnimatorStateInfo(state.ToLowerInvariant()), 0);
		}
	}

	public class AudioSource : Behaviour
	{
		public float time, pitch = 1f, volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Host.Log("[sound] " + gameObject.name);
		}
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
