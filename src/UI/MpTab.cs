using UnityEngine;
using UnityEngine.UI;
using Photon;

namespace Strategy.UI
{
}
