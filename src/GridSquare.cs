/*
 * Declares enums for six hex directions, teams (none is -1) and zone kinds.
 */
using UnityEngine;

namespace Strategy
{
	internal enum HexDirection {SW, SE, E, NE, NW, W};

	internal enum Team {none = -1, blue, red};
	internal enum ZoneType {none, deploy, supply, victory, tutorial};
}
