/*
 * Drives a menu tank's sound and exhaust. Every frame it feeds the serialized speed into the child
 * FMOD emitter. Play and Stop set the emitter's End parameter and switch the exhaust emission on
 * or off.
 */
using FMODUnity;
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy
{
    public class MainMenuTankFMODController : MonoBehaviour
    {
        private StudioEventEmitter emitter;
        
        [SerializeField] private ParticleSystem exhaust;
        [SerializeField] private float speed;

        private void Awake()
        {
            // Update reads this emitter on every frame, so a child StudioEventEmitter must exist
            // by then.
            emitter = GetComponentInChildren<StudioEventEmitter>();
        }

        private void Update()
        {
            emitter.SetParameter("Speed", speed);
        }

        [UsedImplicitly, HideInInspector]
        public void Play()
        {
            emitter.SetParameter("End", 0);
            emitter.Play();
            exhaust.enableEmission = true;
        }
        
        [UsedImplicitly, HideInInspector]
        public void Stop()
        {
            // Stop never calls emitter.Stop; it only sets End to 1, so the FMOD event itself must
            // react to that parameter.
            emitter.SetParameter("End", 1);
            exhaust.enableEmission = false;
        }
    }
}
