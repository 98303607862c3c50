/*
 * Keeps one scene-wide reference to its canvas component, so game code can use static calls to
 * spawn floating unit panels and damage numbers under a shared parent and to convert world
 * positions to canvas coordinates.
 */
using UnityEngine;
using UnityEngine.UI;
using SolriVia;

namespace Strategy.UI
{
	public class CanvasManager : UGUIBehaviour
	{
		static CanvasManager instance;

		/// <summary>
		/// reference to the unitUIprefab/>
		/// </summary>
		[SerializeField] FloatingUnitUI floatingUnitUIPrefab = null;
		[SerializeField] FloatingDamageNumber2d floatingNumberPrefab = null;
		[SerializeField] Transform floatingUiParent = null;

		internal static Transform floatUiParent => instance ? instance.floatingUiParent : null;

		/// <summary>
		/// The instance that wakes last is the one all static calls use.
		/// </summary>
		private void Awake() => instance = this;

		internal static void CreateUnitUI( Unit u )
		{
			// Does nothing if there is no instance or no prefab assigned.
			if( !instance || !instance.floatingUnitUIPrefab )
				return;

			FloatingUnitUI floatingUnitUI = Instantiate( instance.floatingUnitUIPrefab, instance.floatingUiParent );
			floatingUnitUI.Init( u );
		}

		internal static void CreateFloatingNumber( int val, Vector3 worldPos, bool suppression, bool critical )
		{
			if( !instance || !instance.floatingNumberPrefab )
				return;

			FloatingDamageNumber2d floatingDamageNumber = Instantiate( instance.floatingNumberPrefab, instance.floatingUiParent );
			floatingDamageNumber.Init( val, worldPos, suppression, critical );
		}

		/// <summary>
		/// Scales viewport coordinates (0 to 1) by the trans2D rect size, then shifts them by half
		/// of it to get a centre-origin position. For example, viewport (0.5, 0.5) on a 1920x1080
		/// rect gives (960, 540) minus (960, 540), which is (0, 0).
		/// </summary>
		internal static Vector2 GetUIPosition( Vector3 worldPos )
		{
			if( !instance )
				Debug.LogError( "GetUIPosition called with no CanvasManager instance" );

			Vector2 screenPos = Camera.main.WorldToViewportPoint( worldPos );
			Vector2 proportionalPosition = new Vector2( screenPos.x * instance.trans2D.sizeDelta.x, screenPos.y * instance.trans2D.sizeDelta.y );
			return proportionalPosition - ( instance.trans2D.sizeDelta * 0.5f );
		}
	}
}
