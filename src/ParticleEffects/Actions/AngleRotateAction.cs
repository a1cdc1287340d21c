/*
 * Rotates particles by a fixed angle step on each run, but only while a particle's age falls
 * inside a configured window. The constructor parses the step, age range and cycle length from a
 * definition string. Execute, when its feature flag is on, walks the active indices and adds the
 * step to each qualifying particle's angle.
 */
namespace ParticleEffects.Actions {
    using System;
    using System.Runtime.CompilerServices;
    using FeatureSwitches;
    using Engine.Scene;
    using Engine.Base;
    using Microsoft.Xna.Framework;

    internal class AngleRotateAction : ParticleActionBase {
        public float AngleStep;
        public int MinAge;
        public int MaxAge;
        /// <summary>
        /// When positive, ages wrap modulo this value so the window repeats; with cycle 10 and
        /// window 2 to 5, age 23 becomes 3 and rotates.
        /// </summary>
        public int AgeCycle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetSortLayer() {
            return 2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AngleRotateAction(SFXDataTable table, int b, int c, int d, string definition) : base(b, c, d) {
            string[] parts;
            // Needs at least three groups: the step, the age range vector and the cycle.
            if (!Utility.SplitStringGroup(definition, out parts) || parts.Length < 3) {
                throw new Exception(FeatureFlags.GetString(167588));
            }
            this.AngleStep = Convert.ToSingle(parts[0], System.Globalization.CultureInfo.InvariantCulture);
            Vector2 ageRange = Utility.GetVector2FromString(parts[1]);
            this.MinAge = (int)ageRange.X;
            this.MaxAge = (int)ageRange.Y;
            this.AgeCycle = Convert.ToInt32(parts[2], System.Globalization.CultureInfo.InvariantCulture);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Execute(SFXDataTable table, ref ParticleSystemState state, Particle[] particles, int[] indices, ref int count, bool flag) {
            if (!FeatureFlags.IsEnabled(5852)) {
                return;
            }
            // A MaxAge of -1 leaves the window open-ended, rotating from MinAge onward and
            // ignoring AgeCycle.
            if (this.MaxAge == -1) {
                for (int k = 0; k < count; k++) {
                    int index = indices[k];
                    if (particles[index].age >= this.MinAge) {
                        // Writing through a ref changes the array element itself.
                        ref Particle particle = ref particles[index];
                        particle.angle += this.AngleStep;
                    }
                }
                return;
            }
            for (int k = 0; k < count; k++) {
                int index = indices[k];
                int age = this.AgeCycle > 0 ? particles[index].age % this.AgeCycle : particles[index].age;
                // The window is half-open: MinAge is inclusive and MaxAge is exclusive.
                if (age >= this.MinAge && age < this.MaxAge) {
                    ref Particle particle = ref particles[index];
                    particle.angle += this.AngleStep;
                }
            }
        }
    }
}
