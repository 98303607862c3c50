/*
 * Component whose Reset renames its GameObject to Muzzle when it is added or reset in the editor.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Strategy
{
    public class Muzzle : SuperBehaviour
    {
        void Reset()
        {
            name = "Muzzle";
        }
    }
}
