/*
 * A persistent full-screen fader: a lazily found or created singleton survives scene loads. It
 * fades its canvas group to opaque with an optional message and then, if given a scene, loads it
 * through Unity or Photon. Every scene load snaps the screen opaque and fades it back out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolriVia
{
    public class ScreenFader : UGUIBehaviour
    {
        private static ScreenFader instance
        {

            get
            {
                // ReferenceEquals checks for a true null reference and bypasses Unity's overloaded
                // equality. An instance is loaded from the Resources prefab only when none exists
                // in the scene.
                if (!ReferenceEquals(_instance, null)) return _instance;
                _instance = FindObjectOfType<ScreenFader>();
                if (!ReferenceEquals(_instance, null)) return _instance;
                return _instance = Instantiate(Resources.Load<ScreenFader>("ScreenFader"));
            }
        }
        private static ScreenFader _instance;

        private void Awake()
        {
            cg.alpha = 0;
            text.text = string.Empty;
            name = "[Singleton]" + name;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoad;
        }

        private void OnSceneLoad(Scene s, LoadSceneMode m)
        {
            Debug.Log("OnSceneLoad");
            cg.alpha = 1;
            text.text = string.Empty;
            StopAllCoroutines();
            StartCoroutine(DoFade(0, 1));
            // StartCoroutine runs DoFade up to its first yield, and DoFade turns raycast blocking
            // on. This line turns it back off, so input passes through while the new scene fades
            // in.
            cg.interactable = cg.blocksRaycasts = false;
        }

        public static Coroutine Fade(float time = 1f, string msg = "")
        {
            // Stopping all coroutines first cancels any fade in progress, so only the newest
            // request drives the alpha.
            instance.StopAllCoroutines();
            return instance.StartCoroutine(instance.DoFade(1f, time, msg));
        }

        public static Coroutine FadeThenLoad(float time = 1f, string msg = "", string scene = "")
        {
            instance.StopAllCoroutines();
            return instance.StartCoroutine(instance.DoFade(1f, time, msg, scene));
        }

        public static Coroutine FadeThenPhotonLoad(float time = 1f, string msg = "", string scene = "")
        {
            instance.StopAllCoroutines();
            return instance.StartCoroutine(instance.DoFade(1f, time, msg, scene, true));
        }

        private System.Collections.IEnumerator DoFade(float alpha, float time = 1f, string msg = "", string scene = "",
            bool photonLoad = false)
        {
            cg.blocksRaycasts = cg.interactable = true;
            if (msg != string.Empty) text.text = msg;
            AsyncOperation op = null;
            // A local load starts in the background but does not activate until the fade
            // completes.
            if (scene != string.Empty && !photonLoad)
            {
                op = SceneManager.LoadSceneAsync(scene);
                op.allowSceneActivation = false;
            }
            float t = 0;

            while (t < 1)
            {
                cg.alpha = Mathf.Lerp(cg.alpha, alpha, t);
                // The loop lasts about time seconds. With time 0, t becomes infinite and the loop
                // ends after one frame.
                t += Time.deltaTime / time;
                yield return null;
            }
            cg.alpha = alpha;

            if (scene != string.Empty)
            {
                // Photon loads ignore op. A plain scene load uses the preloaded operation when it
                // exists.
                if (photonLoad) PhotonNetwork.LoadLevel(scene);
                else if (op != null) op.allowSceneActivation = true;
                else SceneManager.LoadScene(scene);
            }
            cg.blocksRaycasts = cg.interactable = false;
        }
    }
}
