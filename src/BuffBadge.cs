/*
 * Buff badge asset holding an icon, read-only title and body text, and a LocalizationID from which
 * the name and description lookup keys are built.
 */
using UnityEngine;
using Strategy;

namespace Strategy
{
	[CreateAssetMenu(fileName = "Buff-", menuName = "ArcaneBattalion/Buff Badge Stat Block")]
	public class BuffBadge : ScriptableObject
	{
		[SerializeField]
		internal Sprite icon;
		[SerializeField]
		[ReadOnly]
		internal string title = string.Empty;
		[SerializeField]
		[ReadOnly]
		internal string body = string.Empty;
		
		[SerializeField]
		protected string LocalizationID = "MISSING_ID";

		internal string localizedName
		{
			get
			{
				// For example, a LocalizationID of ARMOUR yields Buffs/ARMOUR_NAME, and the
				// description key is built the same way.
				return string.Format("Buffs/{0}_NAME", LocalizationID);
			}
		}
		
		internal string localizedDesc
		{
			get
			{
				return string.Format("Buffs/{0}_DESC", LocalizationID);
			}
		}
	}
}
