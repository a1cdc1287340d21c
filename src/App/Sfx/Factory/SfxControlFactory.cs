/*
 * Builds effect controls from a numeric type id by reflection. A single instance, created by the
 * static constructor, maps ids to fully qualified class names in its own assembly. CreateControl
 * finds the id, fills a shared argument array with the eight constructor values and invokes the
 * matching public constructor. If the id is unknown, the type is not found or the result is not an
 * ISFXControl, it logs the id and parameters and returns null.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;

namespace App.Sfx.Factory
{
    internal class SfxControlFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SfxControlFactory GetInstance()
        {
            // Returns the instance made in the static constructor; the constructor is private, so
            // no other instance can be created.
            return SfxControlFactory.instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISFXControl CreateControl(SFXData[] data, int typeId, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters)
        {
            // Linear search; typeIds[i] is i, so a matching id is also the pair's slot in
            // typeNames.
            for (int index = 0; index < this.typeIds.Length; index++)
            {
                if (this.typeIds[index] == typeId)
                {
                    // The argument array is a field reused on every call, so each call overwrites
                    // the previous values before invoking.
                    this.constructorArgs[0] = data;
                    this.constructorArgs[1] = startTime;
                    this.constructorArgs[2] = startTimeRandom;
                    this.constructorArgs[3] = duration;
                    this.constructorArgs[4] = durationRandom;
                    this.constructorArgs[5] = repeatInterval;
                    this.constructorArgs[6] = preMultiply;
                    this.constructorArgs[7] = parameters;
                    // The odd slots hold full names. Only the factory's own assembly is searched,
                    // and a null type skips construction.
                    Type type = this.controlAssembly.GetType(this.typeNames[index * 2 + 1]);
                    if (type != null)
                    {
                        // Exceptions thrown inside a control's constructor, such as on bad
                        // parameters, reach the caller wrapped by Invoke.
                        ISFXControl control = type.GetConstructor(this.constructorTypes).Invoke(this.constructorArgs) as ISFXControl;
                        if (control != null)
                        {
                            return control;
                        }
                    }
                    // Ids are unique, so the search stops at the first match whether or not
                    // construction succeeded.
                    break;
                }
            }
            Log.Instance.Error(FeatureSwitches.FeatureFlags.GetMessage(159840), new object[]
            {
                typeId,
                parameters
            });
            return null;
        }

        /// <summary>
        /// Registers every control class: id i is typeNames[i * 2] (short name) and
        /// typeNames[i * 2 + 1] (full name), built through the shared eight-argument constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SfxControlFactory()
        {
            this.controlAssembly = typeof(SfxControlFactory).Assembly;
            // This list must match the parameter list that every control constructor declares;
            // constructorArgs is filled in the same order.
            this.constructorTypes = new Type[] { typeof(SFXData[]), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(string) };
            this.constructorArgs = new object[8];
            this.typeNames = new string[]
            {
                "TranslateControl", "App.Sfx.Translate.TranslateControl",
                "ScaleControl", "App.Sfx.Scale.ScaleControl",
                "FixedRotationControl", "App.Sfx.FixedRotation.FixedRotationControl",
                "TargetRotationControl", "App.Sfx.TargetRotation.TargetRotationControl",
                "AxisSpinControl", "App.Sfx.AxisSpin.AxisSpinControl",
                "RandomAxisSpinControl", "App.Sfx.RandomAxisSpin.RandomAxisSpinControl",
                "RandomRotationControl", "App.Sfx.RandomRotation.RandomRotationControl",
                "CircularOffsetControl", "App.Sfx.Circle.CircularOffsetControl",
                "RingOffsetControl", "App.Sfx.Ring.RingOffsetControl",
                "SequencedOffsetControl", "App.Sfx.SequencedOffset.SequencedOffsetControl",
                "SeekTargetControl", "App.Sfx.SeekTarget.SeekTargetControl",
                "MatrixTransformControl", "App.Sfx.MatrixTransform.MatrixTransformControl",
                "ColorFadeModifier", "Particles.RandomColorFade.ColorFadeModifier",
                "ColorOffsetModifier", "Particles.ColorOffset.ColorOffsetModifier",
                "PointAttractionModifier", "Particles.PointAttraction.PointAttractionModifier",
                "PositionOffsetModifier", "Particles.PositionOffset.PositionOffsetModifier",
                "PositionRangeSeekModifier", "Particles.PositionRangeSeek.PositionRangeSeekModifier",
                "RandomPositionTarget", "Particles.RandomPosition.RandomPositionTarget",
                "RandomRotationModifier", "Particles.RandomRotation.RandomRotationModifier",
                "RotationSpinModifier", "Particles.RotationSpin.RotationSpinModifier",
                "RotationWaveModifier", "Particles.RotationWave.RotationWaveModifier",
                "TargetSeekModifier", "Particles.TargetSeek.TargetSeekModifier",
                "VelocityBlendModifier", "Particles.VelocityBlend.VelocityBlendModifier",
            };
            // There is one id per name pair, and each id is the pair's position, so the order of
            // typeNames fixes the ids: AxisSpinControl is 4 and CircularOffsetControl is 7.
            // Inserting or reordering entries changes the ids.
            this.typeIds = new int[this.typeNames.Length / 2];
            for (int id = 0; id < this.typeIds.Length; id++)
            {
                this.typeIds[id] = id;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SfxControlFactory()
        {
            // Runs once, before the class is first used.
            SfxControlFactory.instance = new SfxControlFactory();
        }

        private static SfxControlFactory instance;

        private Assembly controlAssembly;

        private object[] constructorArgs;

        private Type[] constructorTypes;

        private string[] typeNames;

        private int[] typeIds;
    }
}
