using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Strategy
{
  /// <summary>
  /// Base class for storing state data for <see cref="ArcaneBehaviour"/>s.  Holds visual indicators to
  /// represent, such as sprites for peices to be displayed on the Unit HUD.
  /// Derived by <see cref="UnitStats"/>, <see cref="HexStats"/>, and <see cref="ZoneStats"/>.
  /// </summary>
  public abstract class ArcaneStats : ScriptableObject
  {
    /// <summary>
    /// byte.MaxValue is the default until an asset is given its id. The FormerlySerializedAs
    /// attribute keeps values saved under the old field name "Id".
    /// </summary>
    [SerializeField, Tooltip("Unique ID used to save an object of this type to save files and instantiate them over network")]
    [FormerlySerializedAs("Id")]
    internal byte id = byte.MaxValue;
    [SerializeField] protected string LocalizationID = "MISSING_ID";
    /// <summary>
    /// Builds a key from the type folder and the ID. For example, a Units type with ID "ARCHER"
    /// gives "Units/ARCHER_NAME".
    /// </summary>
    internal string localizedName => $"{type}/{LocalizationID}_NAME";

    [SerializeField, Tooltip("128x128 sprite of object for use in gui elements")]
    Sprite BluePortrait;
    internal Sprite bluePortrait => BluePortrait;
    
    [SerializeField, Tooltip("128x128 sprite of object for use in gui elements")]
    Sprite RedPortrait;
    internal Sprite redPortrait => RedPortrait;

    [SerializeField, Tooltip("32x32 sprite of abstract object icon for use in floating gui badges")]
    Sprite Badge;
    internal Sprite badge => Badge;

    /// <summary>
    /// The enum names are used as key prefixes in localizedName, so renaming one changes every key
    /// built from it.
    /// </summary>
    protected enum Type { Units, Terrain, Zones } // Matches folders in asset directory
    protected abstract Type type { get; }
  }
}
