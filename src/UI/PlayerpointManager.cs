using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Strategy.UI
{
}
