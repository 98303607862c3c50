/*
 * Declares serializable data shapes for Trello board information: wrapper structs holding arrays
 * of boards, labels and lists, per-colour label names, board preferences and a subscription flag,
 * plus enums for the preference values. Each wrapper puts its array inside a single field, giving
 * one object to serialize or deserialize as a whole.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using UVector3 = UnityEngine.Vector3;

namespace EasyFeedback.APIs
{
	public enum AccessibilityLevel
	{
		disabled,
		members,
		observers,
		org,
		/// <summary>
		/// The @ prefix lets the C# keyword public be used as a member name; the member's name is
		/// public, and ToString gives that.
		/// </summary>
		@public,
	}
	[System.Serializable]
	public struct BoardCollection
	{
		public Board[] boards;
	}
	public enum CardAgeMode
	{
		regular,
		pirate,
	}
	public enum Invitations
	{
		admins,
		members,
	}
	[System.Serializable]
	public struct LabelCollection
	{
		public Label[] labels;
	}
	[System.Serializable]
	public struct LabelNames
	{
		public string green;
		public string yellow;
		public string orange;
		public string red;
		public string purple;
		public string blue;
		public string sky;
		public string lime;
	}
	[System.Serializable]
	public struct ListCollection
	{
		public List[] lists;
	}
	public enum PermissionLevel
	{
		org,
		@private,
		@public,
	}
	[System.Serializable]
	public struct Prefs
	{
		/// <summary>
		/// Each preference is nullable, so an unset value (null) stays distinct from false or from
		/// the first enum member.
		/// </summary>
		public PermissionLevel? permissionLevel;
		public AccessibilityLevel? voting;
		public AccessibilityLevel? comments;
		public Invitations? invitations;
		public bool? selfJoin;
		public bool? cardCovers;
		public CardAgeMode? cardAging;
		public bool? calendarFeedEnabled;
		public string background;
		public object backgroundImage;
		public object backgroundImageScaled;
		public bool? backgroundTile;
		public string backgroundBrightness;
		public string backgroundColor;
		public bool? canBePublic;
		public bool? canBeOrg;
		public bool? canBePrivate;
		public bool? canInvite;
	}
	[System.Serializable]
	public struct Subscribed
	{
		public bool _value;
	}
}
