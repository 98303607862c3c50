// Stand-in for Unity's UnityEngine.Transform and RectTransform (plain C#, no engine): the hierarchy with local
// position, rotation and scale; world values are computed through the parents. A RectTransform's anchoredPosition
// is its local x and y (anchors at the parent's pivot).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new();
		Transform _parent;
		Vector3 lpos, lscale = Vector3.one;
		Quaternion lrot = Quaternion.identity;

		public Transform parent => _parent;
		public Transform root { get { Transform t = this; while (t._parent is not null) t = t._parent; return t; } }
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Vector3 localPosition { get => lpos; set => lpos = value; }
		public Quaternion localRotation { get => lrot; set => lrot = value; }
		public Vector3 localScale { get => lscale; set => lscale = value; }
		public Vector3 position {
			get => _parent is null ? lpos : _parent.TransformPoint(lpos);
			set => lpos = _parent is null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => _parent is null ? lrot : _parent.rotation * lrot;
			set => lrot = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent is null ? lscale : Vector3.Scale(_parent.lossyScale, lscale);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = lpos + lrot * Vector3.Scale(lscale, p);
			return _parent is null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (_parent is not null) p = _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lrot) * (p - lpos);
			return new Vector3(Div(v.x, lscale.x), Div(v.y, lscale.y), Div(v.z, lscale.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		/// <summary>A child by name, or a path of child names ("A/B").</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.Find(c => c.name == n);
				if (t is null) return null;
			}
			return t;
		}
		public bool IsChildOf(Transform p) { for (Transform t = this; t is not null; t = t._parent) if (t == p) return true; return false; }

		/// <summary>
		/// A transform with no parent reports sibling index 0 in this stub, while Unity gives a
		/// root object its place among its scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => _parent is null ? 0 : _parent.children.IndexOf(this);

		/// <summary>Reparents; Awake/OnEnable or OnDisable follow when the object's active state in the hierarchy changes.</summary>
		public void SetParent(Transform p, bool worldPositionStays = true) {
			GameObject g = gameObject;
			bool was = g.activeInHierarchy && !g.isAsset;
			Attach(p, worldPositionStays);
			bool now = g.activeInHierarchy && !g.isAsset;
			if (g.destroyed || was == now) return;
			if (now) g.Activate(); else g.Deactivate();
		}

		internal void Attach(Transform p, bool worldStays) {
			if (p == this || (p is not null && p.IsChildOf(this))) { Debug.LogError("Cannot parent a transform to itself or its child."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			int scene = root.gameObject.sceneId;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (p is null) gameObject.sceneId = scene;
			if (!worldStays) return;
			position = wp; rotation = wr;
			{ Vector3 s = p is null ? Vector3.one : p.lossyScale; lscale = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); }
		}

		internal void Detach() { _parent?.children.Remove(this); _parent = null; }
		internal virtual void CopyLocal(Transform s) { lpos = s.lpos; lrot = s.lrot; lscale = s.lscale; }

		/// <summary>Puts t in this transform's place (AddComponent of a RectTransform) and returns it.</summary>
		internal Transform Replace(Transform t) {
			t.gameObject = gameObject;
			t.CopyLocal(this);
			t._parent = _parent;
			if (_parent is not null) _parent.children[_parent.children.IndexOf(this)] = t;
			foreach (Transform c in children) { c._parent = t; t.children.Add(c); }
			children.Clear();
			gameObject.SetTransform(t);
			destroyed = true;
			return t;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }

		internal override void CopyLocal(Transform s) {
			base.CopyLocal(s);
			if (s is RectTransform r) sizeDelta = r.sizeDelta;
		}
	}
}
