/*
 * Empty component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefineMe
{
    public class UIScale : MonoBehaviour
    {

    }
}
