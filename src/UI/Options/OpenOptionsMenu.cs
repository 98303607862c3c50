/*
 * Button that opens the shared options menu or, when closeInstead is ticked, closes it, both
 * through OptionsMenuManager's static methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public class OpenOptionsMenu : UGUIBehaviour {

        [SerializeField] bool closeInstead;

        void Awake() {
            button.onClick.AddListener(OnClick);
        }

        void OnClick() {
            if (closeInstead) {
                OptionsMenuManager.Close();
            }
            else {
                OptionsMenuManager.Open();
            }
        }

    }
}
