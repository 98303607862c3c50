/*
 * Keeps its GameObject active only inside the Unity editor, deactivating it in Awake otherwise.
 */
using UnityEngine;

namespace Strategy
{
    public class EnableInEditor : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.SetActive(Application.isEditor);
        }
    }
}
