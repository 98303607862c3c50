/*
 * Links a UI slider to one FMOD bus volume, which is saved in PlayerPrefs under the enum name. At
 * load, the static initializer applies the saved volumes to all four buses before any slider
 * exists. An enabled slider reads its pref, writes it to its bus and fills the percent labels, and
 * each slider change saves and applies the new value. Master lives at bus:/Master and the other
 * buses sit beneath it.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options
{
    public class VolumeSlider : UGUIBehaviour
    {
        enum Type {Master, Ambience, Music, SFX}
        [SerializeField] Type type;

        [SerializeField] Text[] valueNums;

        float volume
        {
            // Master defaults to 0.75 and the other buses to 1 when nothing is saved; InitBus
            // repeats these defaults, so change both together.
            get{return PlayerPrefs.GetFloat(type.ToString(), type == Type.Master ? 0.75f : 1);}
            set{PlayerPrefs.SetFloat(type.ToString(), value);}
        }

        [RuntimeInitializeOnLoadMethod]
        static void InitFromPlayerPrefs()
        {
            InitBus(Type.Master);
            InitBus(Type.Ambience);
            InitBus(Type.Music);
            InitBus(Type.SFX);
        }

        static void InitBus(Type type)
        {
            FMOD.Studio.Bus b = RuntimeManager.GetBus(type == Type.Master ? string.Format("bus:/{0}", type) : string.Format("bus:/Master/{0}", type));
            b.setVolume(PlayerPrefs.GetFloat(type.ToString(), type == Type.Master ? 0.75f : 1));
        }

        FMOD.Studio.Bus bus;

        void OnEnable()
        {
            // reset sound prefs
            if(Input.GetKey(KeyCode.Delete))
            {
                // Holding Delete while the slider enables clears only this bus's saved value, so
                // the default is used from then on.
                PlayerPrefs.DeleteKey(type.ToString());
            }

            slider.normalizedValue = volume;
            slider.onValueChanged.AddListener(OnValueChanged);

            foreach(var num in valueNums)
            {
                num.text = string.Format("{0}%", volume*100);
            }

            // Get buses
            bus = RuntimeManager.GetBus(type == Type.Master ? string.Format("bus:/{0}", type) : string.Format("bus:/Master/{0}", type));

            bus.setVolume(slider.normalizedValue);
        }

        void OnDisable()
        {
            slider.onValueChanged.RemoveListener(OnValueChanged);
        }

        /// <summary>
        /// The argument is ignored; normalizedValue stays within 0 to 1 whatever the slider's
        /// range, so 0.5 shows as 50%.
        /// </summary>
        void OnValueChanged(float value)
        {
            volume = slider.normalizedValue;
            bus.setVolume(slider.normalizedValue);

            foreach(var num in valueNums)
            {
                num.text = string.Format("{0}%", slider.normalizedValue*100);
            }
        }
    }
}
