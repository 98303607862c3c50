/*
 * Forwards animation event callbacks to the Unit bound by Init, and plays a named FMOD event
 * through the inherited PlayFMODAt. Every unit callback returns without doing anything until Init
 * has run, so events that fire before binding are dropped.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy
{
    public class AnimEventMessenger : SuperBehaviour
    {
        Unit u;

        internal void Init(Unit unit)
        {
            u = unit;
        }

        /// <summary>
        /// UsedImplicitly marks a method that is reached by name rather than by a direct call, so
        /// renaming it breaks that link.
        /// </summary>
        [UsedImplicitly]
        void AttackEffect()
        {
            if (u == null)
            {
                return;
            }

            u.EmitAttackEffect();
        }

        [UsedImplicitly]
        void FireEvent()
        {
            if (u == null)
            {
                return;
            }

            u.FireEvent();
        }

        [UsedImplicitly]
        void Footstep()
        {
            if (u == null)
            {
                return;
            }

            u.Footstep();
        }

        /// <summary>
        /// Needs no bound unit, so it works even before Init.
        /// </summary>
        [UsedImplicitly]
        void PlayFMODEvent(string eventName)
        {
            PlayFMODAt(eventName);
        }

        [UsedImplicitly]
        void PistolOn()
        {
            if (u == null)
            {
                return;
            }

            u.PistolOn();
        }

        [UsedImplicitly]
        void PistolOff()
        {
            if (u == null)
            {
                return;
            }

            u.PistolOff();
        }
    }
}
