// Stand-in for Unity's Animator and legacy Animation. The host gives an Animator its states as the
// controller asset would (a bool parameter, a layer and a tag each); a state is entered from the
// layer's default state when its bool is true, plays for 1 s, then is in transition for 0.25 s.
// With applyRootMotion on, the locomotion the host gives per float parameter walks the object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int tagHash;
		public float normalizedTime;
		public bool IsTag(string tag) { return tagHash == Animator.StringToHash(tag); }
	}

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	public class Animator : Behaviour
	{
		class State
		{
			internal string parameter, tag;
			internal int layer;
		}

		List<State> states = new List<State>();
		Dictionary<int, State> current = new Dictionary<int, State>();
		Dictionary<int, float> elapsed = new Dictionary<int, float>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
		Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
		Dictionary<string, Vector3> motions = new Dictionary<string, Vector3>();
		public bool applyRootMotion;
		public float lookAtWeight;
		public Vector3 lookAtPosition;

		// Host entry point: one state of the controller.
		public void AddState(string parameter, int layer, string tag) { states.Add(new State { parameter = parameter, layer = layer, tag = tag }); }
		// Host entry point: the clips' motion per unit of a float parameter, along the object's own axes.
		public void AddMotion(string parameter, Vector3 velocity) { motions[parameter] = velocity; }

		// FNV-1a, so every name has a fixed hash and the default state's tag is 0.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name)
				h = (h ^ c) * 16777619;
			return (int)h;
		}

		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			floats[name] = dampTime <= 0 ? value : Mathf.Lerp(GetFloat(name), value, deltaTime / dampTime);
		}
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetInteger(string name, int value) { ints[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			State s;
			current.TryGetValue(layer, out s);
			return s == null ? new AnimatorStateInfo() : new AnimatorStateInfo { tagHash = StringToHash(s.tag), normalizedTime = elapsed[layer] };
		}
		public bool IsInTransition(int layer) { return GetCurrentAnimatorStateInfo(layer).normalizedTime >= 1; }

		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
		public void SetLookAtPosition(Vector3 position) { lookAtPosition = position; }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { ikPositions[goal] = position; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { ikRotations[goal] = rotation; }
		public Vector3 GetIKPosition(AvatarIKGoal goal) { Vector3 v; return ikPositions.TryGetValue(goal, out v) ? v : Vector3.zero; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }

		internal void Step(float deltaTime)
		{
			foreach (int layer in states.Select(s => s.layer).Distinct())
			{
				State s;
				current.TryGetValue(layer, out s);
				if (s == null)
				{
					current[layer] = states.FirstOrDefault(x => x.layer == layer && GetBool(x.parameter));
					elapsed[layer] = 0;
				}
				else if ((elapsed[layer] += deltaTime) >= 1.25f)
				{
					elapsed[layer] = 0;
					if (!GetBool(s.parameter))
						current[layer] = null;
				}
			}
			if (!applyRootMotion)
				return;
			Vector3 motion = transform.rotation * motions.Aggregate(Vector3.zero, (sum, m) => sum + m.Value * GetFloat(m.Key));
			transform.position += motion * deltaTime;
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null)
				body.velocity = motion;
		}
	}

	// The legacy Animation: which clips play.
	public class Animation : Behaviour
	{
		HashSet<string> playing = new HashSet<string>();
		public bool IsPlaying(string name) { return playing.Contains(name); }
		public bool Play(string name)
		{
			playing.Clear();
			playing.Add(name);
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop(string name) { playing.Remove(name); }
	}
}
