/*
 * Gives the assigned particle system a local-space velocity over lifetime, built by
 * VelocitySetting: a sine wave on X and constant values on Y.
 */
using Ext.Unity3D;
using UnityEngine;

namespace com.quaretra.project.app.view.sub {
    public class ThemeParticleVelocity : ManagedComponent {


        [SerializeField]
        private ParticleSystem particleSystem;

        [SerializeField]
        private float posY;

        [SerializeField]
        private bool isReverse = true;

        [SerializeField]
        private int frequency = 1;

        [SerializeField]
        private float resolution = 20;

        [SerializeField]
        private float amplitude = 1.0f;



        /// <summary>
        /// Samples resolution keys from phase 0 to 1 inclusive, giving frequency full sine cycles
        /// of height amplitude, with the sign flipped when isReverse is set. resolution must exceed
        /// 1, or the first phase is 0/0. X scales the curve by 10; Y uses the two-constant form,
        /// between 10 and posY.
        /// </summary>
        private void VelocitySetting()
        {
            if(particleSystem == null) {
                return;
            }

            AnimationCurve velocityCurve = new AnimationCurve();
            for (int index = 0; index < resolution; index++)
            {
                float phase = index / (resolution - 1.0f);
                float sin = amplitude * Mathf.Sin(phase * frequency * 2 * Mathf.PI);

                if(isReverse) {
                    sin *= -1;
                }

                velocityCurve.AddKey(phase, sin);
            }

            ParticleSystem.VelocityOverLifetimeModule velocityOverLtM = particleSystem.velocityOverLifetime;
            velocityOverLtM.enabled = true;
            velocityOverLtM.space = ParticleSystemSimulationSpace.Local;
            velocityOverLtM.x = new ParticleSystem.MinMaxCurve(10, velocityCurve);
            velocityOverLtM.y = new ParticleSystem.MinMaxCurve(10, posY);
        }
    }
}
