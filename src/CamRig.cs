/*
 * Drives the strategy camera rig. Each frame it adds up middle-mouse, keyboard and screen-edge pan
 * input, cancels any part that would push further past the map bounds, scales the result by the
 * pan speed option and moves pos. It then blends the child camera between two anchor poses for
 * zoom. Bounds come from CalculateMapBounds (the grid's extent) or SetCampaignMapBounds (a fixed
 * rectangle), and both then start CalcStartPos, which glides toward a scene-specific start point
 * until the player pans. Summon, Zoom and Shake are static entry points that run coroutines on the
 * single instance.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Strategy.UI;
using Options = Strategy.UI.Options;
using Strategy.UI.Campaign;

namespace Strategy
{
    public class CamRig : SuperBehaviour
    {
        /// <summary>
        /// Set in Awake. The static wrappers do nothing, or return null, while it is null.
        /// </summary>
        internal static CamRig instance;
        private Camera cam;
        /// <summary>
        /// Set by DoZoom and never cleared here. While it is true, Update stops writing the
        /// camera's position, rotation and field of view.
        /// </summary>
        private bool zoomed;
        /// <summary>
        /// Endpoints of the zoom blend: camLerpSmooth 0 gives the up pose with farFov, and 1 gives
        /// the down pose with closeFov.
        /// </summary>
        [SerializeField] private Transform camUpTransform;
        [SerializeField] private Transform camDownTransform;
		
        /// <summary>
        /// Cached in Awake. It picks the start position in CalcStartPos and turns on
        /// left/right-button drag panning on "CampaignMap".
        /// </summary>
        private string sceneName;

        #region PanBounds
        
        internal Vector3 mapCenter;
        /// <summary>
        /// In both bounds vectors, x holds world x and y holds world z.
        /// </summary>
        private Vector2 minBounds;
        private Vector2 maxBounds;
        /// <summary>
        /// False until a bounds method runs, so panning is unclamped before that.
        /// </summary>
        private bool bounded;
        /// <summary>
        /// Recomputed every Update. A nonzero pan sets it, which ends the CalcStartPos glide early.
        /// </summary>
        private bool playerInput;
        private Vector3 startPos;
        /// <summary>
        /// Shake ignores points farther than this from the camera, and the DoShake push weakens as
        /// the distance approaches it.
        /// </summary>
        private const int maxShakeDist = 15;

        #endregion

        #region Options

        [SerializeField, Range(10, 100)] private float closeFov = 30;
        [SerializeField, Range(10, 100)] private float farFov = 50;
        // camera speed modifiers
        [SerializeField, Range(0, 100)] private float mousePanSpeed = 10;
        [SerializeField, Range(0, 100)] private float keyboardPanSpeed = 5;
        [SerializeField, Range(0, 100)] private float edgePanSpeed = 5;
        // zoom speed through multiplying with mouse wheel
        [SerializeField, Range(0, 100)] private float mouseZoomSpeed = 0.1f;
        
        /// <summary>
        /// Zoom target from 0 to 1, changed by the scroll wheel; camLerpSmooth trails it. Both
        /// start at 0.4, so there is no zoom animation on load.
        /// </summary>
        private float camLerp = 0.4f;
        private float camLerpSmooth = 0.4f;
        
        /// <summary>
        /// Cleared by DoSummon and DoZoom. Input is still read and playerInput still set while it
        /// is false, but pos does not move.
        /// </summary>
        internal bool pannable = true;

        #endregion

        private void Awake()
        {
            instance = this;
			
            cam = GetComponentInChildren<Camera>();
			
            sceneName = SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// Chooses a start point by scene, may wait one second, then lerps pos toward startPos each
        /// frame, with t rising 0.5 per second, for about 2 s. Because each lerp starts from the
        /// current pos, the motion eases out. For any other scene name, startPos keeps its last
        /// value.
        /// </summary>
        private IEnumerator CalcStartPos()
        {
            var wait = false;
            
            switch (sceneName)
            {
                case "CampaignMap":
                    startPos = MissionPin.highestLevel.pos;
                    break;
                
                case "MapEditor":
                    startPos = mapCenter - new Vector3(0, 0, 2);
                    wait = true; // wait until mapcenter is calculated
                    break;
                
                case "Game":
                    yield return null; // wait a frame for mappers to create the local player
                    yield return null;
                    
                    // If the local player has neither units nor deploy zones, startPos is left
                    // unchanged.
                    if (Player.localPlayer.units.Count > 0) // local player is first player
                        startPos = Player.localPlayer.units[0].pos;
                    
                    else if (Player.localPlayer.deployZones.Count > 0)
                        startPos = Player.localPlayer.deployZones[0].pos + new Vector3(0, 0, 1);
                    
                    // In the Game scene the rig first snaps to 2 units below the map centre on z,
                    // then glides from there.
                    pos = mapCenter - new Vector3(0, 0, 2);
                    
                    wait = true;
                    break;
            }

            var t = 0f;
            if (wait)
                yield return new WaitForSeconds(1f);

            // At 60 fps t grows by about 0.0083 a frame and reaches 1 after about 120 frames.
            while (t < 1 && !playerInput)
            {
                pos = Vector3.Lerp(pos, startPos, t);
                t += Time.deltaTime * 0.5f;
                yield return null;
            }
        }

        internal static void CalculateMapBounds()
        {
            if (instance)
                instance.CalcMapBounds();
        }

        /// <summary>
        /// Scans every hex in HexGrid.table for the smallest and largest x and z. With an empty
        /// table the bounds stay at MaxValue/MinValue, and ClampPanningToBounds then blocks panning
        /// in every direction.
        /// </summary>
        private void CalcMapBounds()
        {
            minBounds = new Vector2(float.MaxValue, float.MaxValue);
            maxBounds = new Vector2(float.MinValue, float.MinValue);
            
            foreach (var kvp in HexGrid.table)
            {
                var hexPos = kvp.Value.pos;
					
                if (hexPos.x < minBounds.x)
                    minBounds.x = hexPos.x;
					
                if (hexPos.z < minBounds.y)
                    minBounds.y = hexPos.z;
					
                if (hexPos.x > maxBounds.x)
                    maxBounds.x = hexPos.x;
					
                if (hexPos.z > maxBounds.y)
                    maxBounds.y = hexPos.z;
            }

            bounded = true;
            
            // The midpoint is taken in 2D and then moved from y into z. For example, min (0,0) and
            // max (10,6) give (5,0,3).
            mapCenter = Vector2.Lerp(minBounds, maxBounds, 0.5f);
            mapCenter.z = mapCenter.y;
            mapCenter.y = 0;

            // Each call starts another glide; earlier ones are not stopped.
            StartCoroutine(CalcStartPos());
        }

        internal static void SetCampaignMapBounds()
        {
            if (instance)
                instance.SetCampaignBounds();
        }

        private void SetCampaignBounds()
        {
            // A fixed 32 by 18 rectangle centred on the origin.
            minBounds = new Vector2(-16, -9);
            maxBounds = new Vector2(16, 9);

            bounded = true;
            StartCoroutine(CalcStartPos());
        }

        private void Update()
        {
            // select next unit
            if (Input.GetKeyDown(KeyCode.Tab))
                Unit.SelectNext();
            
            // parent-panning
            var pan = Vector2.zero;
            // Reset before summing, so input from last frame cannot carry over.
            playerInput = false;
			
            pan += MiddleMousePanning();
			
            pan += KeyboardPanning();
			
            pan += ScreenEdgePanning();
			
            // Clamping comes before speed scaling, and it only zeroes the components that point
            // further outward.
            pan = ClampPanningToBounds(pan);
            pan *= Options.CameraPanSpeed.value;
            playerInput = pan != Vector2.zero;

            if (pannable)
                pos += new Vector3(pan.x, 0, pan.y) * Time.deltaTime;


            // lerp-zooming
            if (mouseOnScreen)
                camLerp += Input.mouseScrollDelta.y * mouseZoomSpeed;
            camLerp = Mathf.Clamp01(camLerp);
            // At 60 fps this closes about a sixth of the remaining gap each frame.
            camLerpSmooth = Mathf.Lerp(camLerpSmooth, camLerp, Time.deltaTime * 10);

            // Once a zoom starts, the camera stays where the zoom takes it.
            if (zoomed)
                return;
            // With the default camLerpSmooth of 0.4 the camera sits 40% of the way from the up
            // pose to the down pose, with a field of view of 50 + (30 - 50) * 0.4 = 42.
            cam.transform.position = Vector3.Lerp(camUpTransform.position, camDownTransform.position, camLerpSmooth);
            cam.transform.rotation = Quaternion.Slerp(camUpTransform.rotation, camDownTransform.rotation, camLerpSmooth);
            cam.fieldOfView = Mathf.Lerp(farFov, closeFov, camLerpSmooth);
        }
        
        /// <summary>
        /// The strict comparisons exclude the edge pixels. Scrolling only zooms while the cursor is
        /// inside the window.
        /// </summary>
        private static bool mouseOnScreen => Input.mousePosition.x > 0 && Input.mousePosition.x < Screen.width &&
                                             Input.mousePosition.y > 0 && Input.mousePosition.y < Screen.height;

        private Vector2 MiddleMousePanning()
        {
            var pan = Vector2.zero;
		
            // Negated so the view moves opposite to the mouse motion, dragging the map with the
            // cursor.
            if (Input.GetMouseButton(2))
            {
                pan.x += Input.GetAxis("Mouse X") * -mousePanSpeed;
                pan.y += Input.GetAxis("Mouse Y") * -mousePanSpeed;
            }

            if (sceneName == "CampaignMap")
            {
                // Holding two buttons at once adds the drag twice.
                if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    pan.x += Input.GetAxis("Mouse X") * -mousePanSpeed;
                    pan.y += Input.GetAxis("Mouse Y") * -mousePanSpeed;
                }
            }

            return pan;
        }

        private Vector2 KeyboardPanning()
        {
            var pan = Vector2.zero;
		
            pan.x += Input.GetAxis("Horizontal") * keyboardPanSpeed;
            pan.y += Input.GetAxis("Vertical") * keyboardPanSpeed;

            return pan;
        }

        private Vector2 ScreenEdgePanning()
        {
            var pan = Vector2.zero;

            // Edge panning is skipped when the window is unfocused, the option is off, or the
            // pointer is over UI.
            if (!Application.isFocused)
                return pan;

            if (!Options.ScreenEdgeScrolling.value)
                return pan;
            
            if (eventSystem && eventSystem.IsPointerOverGameObject())
                return pan;

            // Integer division, and the same band is used for top and bottom. At 1920 px wide the
            // band is 96 px. A cursor at x=24 gives 5 * (1 - 24/96) = 3.75 leftward, and x=1896
            // gives the same rightward.
            var edgeSize = Screen.width / 20;
            
            // left
            if (Input.mousePosition.x > 0 && Input.mousePosition.x < edgeSize)
                pan.x -= edgePanSpeed * (1 - Input.mousePosition.x / edgeSize);
			
            // right
            if (Input.mousePosition.x < Screen.width && Input.mousePosition.x > Screen.width - edgeSize)
                pan.x += edgePanSpeed * (1 - -(Input.mousePosition.x - Screen.width) / edgeSize);
			
            // down
            if (Input.mousePosition.y > 0 && Input.mousePosition.y < edgeSize)
                pan.y -= edgePanSpeed * (1 - Input.mousePosition.y / edgeSize);
			
			
            // up
            if (Input.mousePosition.y < Screen.height && Input.mousePosition.y > Screen.height - edgeSize)
                pan.y += edgePanSpeed * (1 - -(Input.mousePosition.y - Screen.height) / edgeSize);

            return pan;
        }

        /// <summary>
        /// Only stops motion once pos is already past a bound. The rig can overshoot by one frame's
        /// movement and can still move back inward.
        /// </summary>
        private Vector2 ClampPanningToBounds(Vector2 pan)
        {
            if (bounded)
            {
                if (pan.x < 0)
                    if (pos.x < minBounds.x)
                        pan.x = 0;
                if (pan.y < 0)
                    if (pos.z < minBounds.y)
                        pan.y = 0;
			
                if (pan.x > 0)
                    if (pos.x > maxBounds.x)
                        pan.x = 0;
                if (pan.y > 0)
                    if (pos.z > maxBounds.y)
                        pan.y = 0;
            }

            return pan;
        }

        /// <summary>
        /// Returns null when there is no instance, the AttentiveCamera option is off, or the target
        /// is within 1 unit (unless force is set). Otherwise it restarts DoSummon by name, so only
        /// one summon runs at a time.
        /// </summary>
        internal static Coroutine Summon(Vector3 p, bool force = false)
        {
            if (!instance)
                return null;

            if (!Options.AttentiveCamera.value)
                return null;
			
            if (!force && Vector3.Distance(instance.pos, p) < 1)
                return null;
			
            instance.StopCoroutine(nameof(DoSummon));
            return instance.StartCoroutine(nameof(DoSummon), p);
        }

        /// <summary>
        /// t rises 2.5 per second, so the move takes about 0.4 s, easing out because each lerp
        /// starts from the current pos. An interrupted summon leaves pannable false until the
        /// replacement finishes.
        /// </summary>
        private IEnumerator DoSummon(Vector3 p)
        {
            pannable = false;
            var t = 0F;
            while (t < 1)
            {
                pos = Vector3.Lerp(pos, p, t);
                t += Time.deltaTime * 2.5F;
                yield return null;
            }

            pannable = true;
        }

        internal static Coroutine Zoom(Vector3 p)
        {
            // Started from an IEnumerator rather than by name, so repeated calls run side by side.
            return instance ? instance.StartCoroutine(instance.DoZoom(p)) : null;
        }

        /// <summary>
        /// Moves and turns the camera itself toward p over about 1.7 s, with panning blocked, and
        /// leaves it there.
        /// </summary>
        private IEnumerator DoZoom(Vector3 p)
        {
            pannable = false;
            zoomed = true;
            var t = 0F;
            while (t < 1)
            {
                cam.transform.position = Vector3.Lerp(cam.transform.position, p, t);
                // Each step also turns the view toward p from the camera's updated position.
                cam.transform.forward = Vector3.Lerp(cam.transform.forward, p - cam.transform.position, t);
                t += Time.deltaTime * 0.6F;
                yield return null;
            }
            // Panning is restored, but zoomed stays set.
            pannable = true;
        }

        /// <summary>
        /// Introduce screen shake to the player, strength dependant on the screen position to a point.
        /// </summary>
        internal static void Shake(Vector3 p)
        {
            if (!instance)
                return;
			
            // The distance is measured from the camera itself, not from the rig's pos.
            var dist = Vector3.Distance(instance.cam.transform.position, p);
            if (dist > maxShakeDist)
                return;
			
            instance.StopCoroutine(nameof(DoShake));
            instance.StartCoroutine(nameof(DoShake), p);
        }

        /// <summary>
        /// Each frame pushes the camera away from p by (15 - distance) * 2 * (1 - t) units per
        /// second, plus random jitter, over 0.5 s as t rises 2 per second. At distance 5 the first
        /// frames push at 20 units per second.
        /// </summary>
        private IEnumerator DoShake(Vector3 p)
        {
            float t = 0;
            while (t < 1)
            {
                var direction = cam.transform.position - p;
                cam.transform.position += direction.normalized * Time.deltaTime * (1 - t) * (maxShakeDist - direction.magnitude) * 2;
                cam.transform.position += Random.insideUnitSphere * Time.deltaTime * (1 - t);
                t += Time.deltaTime * 2;
                yield return null;
            }
        }
    }
}
