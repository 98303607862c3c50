using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// MonoBehaviour with shorthands for the transform, the renderer's material and animator in the
/// children, mouse raycasts into the world and FMOD one-shots.
/// </summary>
public class SuperBehaviour : MonoBehaviour {
	internal Vector3 pos {
		get { return transform.position; }
		set { transform.position = value; }
	}
	internal Vector3 localPos {
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}
	internal Vector3 scale {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}
	private Material _mat;
	/// <summary>
	/// The material of the first renderer in the children, found on first use.
	/// </summary>
	internal Material mat => _mat ? _mat : _mat = GetComponentInChildren<Renderer>().material;
	private Animator _anim;
	internal Animator anim => _anim ? _anim : _anim = GetComponentInChildren<Animator>();
	internal static EventSystem eventSystem => EventSystem.current;
	/// <summary>
	/// What the last successful GetWorldMousePos hit.
	/// </summary>
	internal RaycastHit hit;
	/// <summary>
	/// Casts a ray from the main camera through the mouse; true, with hit set, when it hits.
	/// </summary>
	internal bool GetWorldMousePos() {
		Camera cam = Camera.main;
		if (!cam)
			return false;
		RaycastHit h;
		if (!Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out h))
			return false;
		hit = h;
		return true;
	}
	/// <summary>
	/// Plays the FMOD event once at this object's position; an empty path plays nothing.
	/// </summary>
	internal void PlayFMODAt(string path) {
		if (!string.IsNullOrEmpty(path))
			RuntimeManager.PlayOneShot(path, pos);
	}
	internal static void PlayFMOD(string path) {
		if (!string.IsNullOrEmpty(path))
			RuntimeManager.PlayOneShot(path, Vector3.zero);
	}
}
