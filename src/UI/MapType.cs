/*
 * Values are distinct powers of two (1, 2, 4), so they can be OR-combined into one mask.
 */
using UnityEngine;
using I2.Loc;
using EasyFeedback.APIs;
using UVector3 = UnityEngine.Vector3;
using URect = UnityEngine.Rect;
using UVector2 = UnityEngine.Vector2;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

namespace Strategy.UI
{
	enum MapType
	{
		included = 1,
		custom = 2,
		workshop = 4,
	}
}
