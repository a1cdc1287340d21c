/*
 * Builds particle-effect actions and spawn domains from text descriptions, and defines the actions
 * that spawn, age, cull, move and configure particles. PAFactory turns a class-name string, timing
 * values and an '@'-separated parameter string into one action object, and turns a domain name
 * into a domain object. The domain-binding actions write a domain into the shared
 * ParticleSystemState. EmitAction later reads those velocity, color, alpha, size, angle and
 * rotation-velocity domains to set up each new particle. Live particles are reached through the
 * lookup array up to activeCount: MoveAction advances age, position and angle, and AgeLimitAction
 * and ContainmentAction remove entries from that active range.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Emitters;
using Aging;
using Containment;
using Movement;
using ColorBinding;
using VelocityBinding;
using RotationBinding;
using AlphaBinding;
using Particles.Emitter;
using Particles.ColorFade;
using App.Particles.RandomColor;
using App.Particles.ColorApproach;
using Particles.Acceleration;
using App.Particles.VelocityApproach;
using Particles.DirectedVelocity;
using Particles.AlphaFade;
using App.Particles.AlphaApproach;
using App.Particles.RandomAlpha;
using App.Particles.SizeDomain;
using Particles.Growth;
using App.Particles.SizeApproach;
using App.Particles.AngleDomain;
using ParticleEffects.Actions;
using App.Particles.RotationApproach;
using App.Particles.AddVelocity;
using App.Particles.AttractToPoint;
using App.Particles.SpeedRange;
using Particles.Blend;
using Particles.Orbit;
using Particles.RandomVelocity;
using ParticleDomains;
using Particles.Line;
using Particles.Triangle;
using Particles.Parallelogram;
using Particles.Plane;
using Particles.Box;
using Particles.Cylinder;
using Particles.Cone;
using Particles.Sphere;
using Particles.Gaussian;
using Particles.Ring;

namespace Engine.Scene
{
    #region ParticleActionFactory
    /// <summary>
    /// Single shared factory: the private constructor and the static field initialiser mean every
    /// caller uses the one object reached through Instance.
    /// </summary>
    public class PAFactory
    {
        static PAFactory instance = new PAFactory();
        public static PAFactory Instance { get { return instance; } }
        PAFactory() { }
        /// <summary>
        /// Maps a class-name key to a new action, passing the data table, start, duration, interval
        /// and raw parameter string straight to that action's constructor; the constructor does all
        /// parsing and may throw on bad parameters.
        /// </summary>
        public ParticleActionBase GeneratePA(string className, SFXDataTable dataTable,
            int start, int duration, int interval, string parameters)
        {

            // Keys are matched exactly and case-sensitively. Each case names the type it builds,
            // and the key text and the created type do not always share a name: "PAMove" builds a
            // ColorDomainAction and "PAAgeLimit" builds a ContainmentAction.
            switch (className)
            {
            case "PAParticleFactory": return new EmitAction(dataTable, start, duration, interval, parameters);
            case "PAParticleDestroyer": return new ParticleEmitterAction(dataTable, start, duration, interval, parameters);
            case "PALinearVelocity": return new AgeLimitAction(dataTable, start, duration, interval, parameters);
            case "PAAgeLimit": return new ContainmentAction(dataTable, start, duration, interval, parameters);
            case "PAOpenBuffer": return new MoveAction(dataTable, start, duration, interval, parameters);
            case "PAMove": return new ColorDomainAction(dataTable, start, duration, interval, parameters);
            case "PASourceColor": return new ParticleColorFadeAction(dataTable, start, duration, interval, parameters);
            case "PAVelocityAlign": return new RandomColorAction(dataTable, start, duration, interval, parameters);
            case "PASourceVelocity": return new ApproachColorAction(dataTable, start, duration, interval, parameters);
            case "PACircleVelocity": return new VelocityDomainAction(dataTable, start, duration, interval, parameters);
            case "PATailBlur": return new ParticleAccelerationAction(dataTable, start, duration, interval, parameters);
            case "PAPointGravity": return new ApproachVelocityAction(dataTable, start, duration, interval, parameters);
            case "PASourceAlpha": return new ParticleDirectedVelocityAction(dataTable, start, duration, interval, parameters);
            case "PAAlphaFading": return new AlphaDomainAction(dataTable, start, duration, interval, parameters);
            case "PASourcePos": return new ParticleAlphaFadeAction(dataTable, start, duration, interval, parameters);
            case "PASourceSize": return new ApproachAlphaAction(dataTable, start, duration, interval, parameters);
            case "PAFire": return new RandomAlphaAction(dataTable, start, duration, interval, parameters);
            case "PASourceAngle": return new SetSizeDomainAction(dataTable, start, duration, interval, parameters);
            case "PARotation": return new ParticleGrowthAction(dataTable, start, duration, interval, parameters);
            case "PASourceRotVelocity": return new ApproachSizeAction(dataTable, start, duration, interval, parameters);
            case "PATransform": return new SetAngleDomainAction(dataTable, start, duration, interval, parameters);
            case "PAAnimateSource": return new AngleRotateAction(dataTable, start, duration, interval, parameters);
            case "RotationDomainAction": return new RotationDomainAction(dataTable, start, duration, interval, parameters);
            case "ApproachRotationVelocityAction": return new ApproachRotationVelocityAction(dataTable, start, duration, interval, parameters);
            case "AddVelocityAction": return new AddVelocityAction(dataTable, start, duration, interval, parameters);
            case "AttractToPointAction": return new AttractToPointAction(dataTable, start, duration, interval, parameters);
            case "ScaleVelocityInSpeedRangeAction": return new ScaleVelocityInSpeedRangeAction(dataTable, start, duration, interval, parameters);
            case "ParticleVelocityBlendAction": return new ParticleVelocityBlendAction(dataTable, start, duration, interval, parameters);
            case "ParticleOrbitAction": return new ParticleOrbitAction(dataTable, start, duration, interval, parameters);
            case "ParticleRandomVelocityAction": return new ParticleRandomVelocityAction(dataTable, start, duration, interval, parameters);
            }
            // Unknown keys yield null rather than an exception, so callers must check the result.
            return null;
        }

        /// <summary>
        /// Maps a domain name to a domain built from its parameter string. Several names share a
        /// type: "circle", "ring", "disc" and "fields" all build a RingDomain, and "sphere" and
        /// "sphericalShell" both build a SphereDomain.
        /// </summary>
        public IParticleDomain CreateDomain(string domainName, string parameters)
        {
            switch (domainName)
            {
            case "point": return new PointParticleDomain(parameters);
            case "line": return new LineDomain(parameters);
            case "circle": return new RingDomain(parameters);
            case "ring": return new RingDomain(parameters);
            case "cylinder": return new CylinderDomain(parameters);
            case "sphere": return new SphereDomain(parameters);
            case "sphericalShell": return new SphereDomain(parameters);
            case "box": return new BoxDomain(parameters);
            case "disc": return new RingDomain(parameters);
            case "constant": return new GaussianDomain(parameters);
            case "fields": return new RingDomain(parameters);
            }
            // Any other name, including a differently cased one, returns null.
            return null;
        }
    }
    #endregion
}

namespace Emitters
{
    /// <summary>
    /// Spawns particles each time it executes. It decides how many to add, then sets each new
    /// particle's position from its own domain and its velocity, color, alpha, size, angle and
    /// rotation velocity from the domains held in the shared state.
    /// </summary>
    class EmitAction : ParticleActionBase
    {
        /// <summary>
        /// Sampled in the emitter's local space; the current transform turns the sample into world
        /// space unless the state is local.
        /// </summary>
        public IParticleDomain PositionDomain;
        public float EmitRate;
        /// <summary>
        /// Starting age, not remaining life: a new particle's age is (int)(AgeBase +
        /// NRandf(AgeVariance) + 0.5f). Base 30 with a random term of 2.6 gives 33.1 and an age of
        /// 33, so AgeLimitAction removes it sooner than a younger one.
        /// </summary>
        public Single AgeBase;
        public Single AgeVariance;
        public bool Interpolate;
        public bool ApplyViewState;
        public float MotionInheritance;
        /// <summary>
        /// Emitter transform seen at the end of the previous execution; it stays Identity until the
        /// first execution completes.
        /// </summary>
        public Matrix PreviousTransform;
        /// <summary>
        /// Parameters: domainName@domainParameters@rate@ageBase@ageVariance, then optionally
        /// @interpolate (0/1)@applyViewState (0/1)@motionInheritance.
        /// </summary>
        public EmitAction(SFXDataTable dt, int start, int duration, int interval, string parameters)
            : base(start, duration, interval)
        {
            // Needs at least five '@' groups; fewer, or a string the splitter rejects, throws.
            string[] paras;
            if (!Utility.SplitStringGroup(parameters, out paras) || paras.Length < 5)
            {
                throw new System.Exception("Invalid EmitAction");
            }
            // The domain name is hashed before lookup, and a null result throws, so Execute never
            // calls Generate on a null domain.
            PositionDomain = ParticleSystem.CreateDomain(Utility.GetStringHash(paras[0]), paras[1]);
            if (PositionDomain == null)
            {
                throw new System.Exception("Invalid EmitAction");
            }
            // Numbers parse with the invariant culture, so "2.5" reads the same on every machine;
            // unparsable text throws a FormatException.
            EmitRate = Convert.ToSingle(paras[2], System.Globalization.CultureInfo.InvariantCulture);
            AgeBase = Convert.ToSingle(paras[3], System.Globalization.CultureInfo.InvariantCulture);
            AgeVariance = Convert.ToSingle(paras[4], System.Globalization.CultureInfo.InvariantCulture);
            // A flag is on for any text other than "0", so "1" and "true" both enable it; a
            // missing group leaves it off.
            Interpolate = paras.Length > 5 && paras[5] != "0";
            ApplyViewState = paras.Length > 6 && paras[6] != "0";
            // With no eighth group inheritance is 0, which skips the velocity offset in Execute.
            MotionInheritance = paras.Length > 7 ? Convert.ToSingle(paras[7], System.Globalization.CultureInfo.InvariantCulture) : 0f;
            PreviousTransform = Matrix.Identity;
        }
        #region interherit from base class
        /// <summary>
        /// Layer 0 places the emitter above the domain-binding actions (-1) and below the age and
        /// containment culls (1) and MoveAction (int.MaxValue).
        /// </summary>
        public override int GetSortLayer()
        {
            return 0;
        }
        /// <summary>
        /// Vector3.Transform applies the full inverse view matrix including translation, so the
        /// position is treated as a point, not a direction.
        /// </summary>
        public void ApplyInverseView(ViewState viewState, ref Vector3 vector)
        {
            vector = Vector3.Transform(vector, viewState.invView);
        }
        /// <summary>
        /// The ignore flag turns off interpolation between transforms and motion inheritance;
        /// positions and velocities are still generated.
        /// </summary>
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState globalState, Particle[] buffer, int[] lookup,
            ref int activeCount, bool ignore)
        {

            int newCount;
            // Near the cap the remaining room is used instead. With a maximum of 100, 98 active
            // and a rate of 2.5, the sum 100.5 exceeds 100, so exactly 2 are added.
            if (activeCount + EmitRate > globalState.maxParticleCount)
            {
                newCount = globalState.maxParticleCount - activeCount;
            }
            else
            {
                // A fractional rate is honoured by random rounding: a rate of 2.3 gives 2
                // particles, plus a third only when FastRand() returns a value at or below 0.3.
                int intPart = (int)((float)EmitRate);
                float floatPart = EmitRate - intPart;
                if (floatPart > 0)
                {
                    newCount = intPart + (FastFunctions.Instance.FastRand() > floatPart ? 0 : 1);
                }
                else
                {
                    newCount = intPart;
                }
            }
            // AddParticle takes activeCount by ref and returns the buffer slot to fill; the steps
            // below set that slot's position, velocity, color, size, age, angle, rotation velocity
            // and seed.
            for (int i = 0; i < newCount; i++)
            {
                int index = AddParticle(lookup, ref activeCount);
                //init pos
                if (Interpolate && !globalState.local && !ignore)
                {
                    // Spreads this batch along the path the emitter moved since the last
                    // execution. With 4 new particles the ratios are 0.25, 0.5, 0.75 and 1, so the
                    // last one sits exactly at the current transform and none repeats the previous
                    // position.
                    float ratio = (float)(i + 1) / (float)(newCount);
                    Vector3 localPos, posTransformedA, posTransformedB;
                    PositionDomain.Generate(out localPos);
                    Math3D.Vector3TransformCoord(ref localPos, ref PreviousTransform, out posTransformedA);
                    Math3D.Vector3TransformCoord(ref localPos, ref globalState.transform, out posTransformedB);
                    // One local sample is placed under both transforms and the two results are
                    // blended, so the domain's shape is kept at each intermediate point.
                    buffer[index].pos = posTransformedA*(1-ratio) + posTransformedB*ratio;
                }
                else if (!globalState.local)
                {
                    Vector3 localPos;
                    PositionDomain.Generate(out localPos);
                    // Non-interpolated world mode: the local sample goes through the current
                    // transform only.
                    Math3D.Vector3TransformCoord(ref localPos, ref globalState.transform, out buffer[index].pos);
                }
                else
                {
                    // In local mode the sample is stored untransformed, because the particles live
                    // in the emitter's own space.
                    PositionDomain.Generate(out buffer[index].pos);
                }
                // Applied after the world or local placement, and skipped when the state has no
                // view.
                if (ApplyViewState && globalState.viewState!=null)
                {
                    ApplyInverseView(globalState.viewState, ref buffer[index].pos);
                }
                //init vel & velExtend
                if (Interpolate && !globalState.local && !ignore)
                {
                    Vector3 localVelocity;
                    globalState.velD.Generate(out localVelocity);
                    // TransformNormal applies rotation and scale but not translation, so the
                    // velocity direction follows the emitter without being offset by its position.
                    Vector3.TransformNormal(ref localVelocity, ref globalState.transform, out buffer[index].vel);
                }
                else if(!globalState.local)
                {
                    Vector3 localVelocity;                    
                    globalState.velD.Generate(out localVelocity);
                    Vector3.TransformNormal(ref localVelocity, ref globalState.transform, out buffer[index].vel);

                }
                else
                {
                    globalState.velD.Generate(out buffer[index].vel);
                }
                // Adds the emitter's translation change since the previous execution, scaled: a
                // move of (4,0,0) with inheritance 0.5 adds (2,0,0) to the velocity. On the first
                // execution the change is measured from Identity.
                if (MotionInheritance > 0 && !ignore)
                {
                    Vector3 offset=globalState.transform.Translation - PreviousTransform.Translation; 
                    buffer[index].vel += offset*MotionInheritance;
                }
                // velExtend starts at zero; MoveAction adds it to the position together with vel.
                buffer[index].velExtend = Vector3.Zero;
                //init color
                Vector3 tmpAlpha;
                globalState.alphaD.Generate(out tmpAlpha); ;
                Vector3 tmpColor;
                globalState.colorD.Generate(out tmpColor);
                // Color takes the xyz of the color sample, and alpha takes only the X component of
                // the alpha sample.
                buffer[index].color = new Vector4(tmpColor, tmpAlpha.X);
                //init size
                Vector3 tmpSize;
                globalState.sizeD.Generate(out tmpSize);
                // Size keeps X and Y of the sample and drops Z; angle and rotation velocity below
                // likewise keep only X.
                buffer[index].size = new Vector2(tmpSize.X, tmpSize.Y);
                //init age
                buffer[index].age = (int)(AgeBase + FastFunctions.Instance.NRandf(AgeVariance) + 0.5f);
                //init angle

                Vector3 tmpAngle;
                globalState.angleD.Generate(out tmpAngle);
                buffer[index].angle = tmpAngle.X;
                
                Vector3 rotvel;
                globalState.rotVelD.Generate(out rotvel);
                buffer[index].rotVel = rotvel.X;
                //init random seed
                buffer[index].randomSeed = FastFunctions.Instance.FastRandInt();
            }
            // Saved after the loop, even when newCount was 0, so interpolation and motion
            // inheritance on the next execution measure from this frame's transform.
            PreviousTransform = globalState.transform;
        }
        #endregion
    };
}

namespace Aging
{
    /// <summary>
    /// Removes every active particle whose age has reached MaxAge; MoveAction advances the ages.
    /// </summary>
    class AgeLimitAction : ParticleActionBase
    {
        public int MaxAge;
        public AgeLimitAction(SFXDataTable dt,int start, int duration, int interval, string parameters)
            : base(start, duration, interval)
        {
            float fLifeSpan = System.Convert.ToSingle(parameters, System.Globalization.CultureInfo.InvariantCulture);
            // Rounds the parsed lifespan to the nearest whole step for non-negative values: "12.4"
            // gives 12 and "12.5" gives 13.
            MaxAge = (int)(fLifeSpan + 0.5f);
        }
        public override int GetSortLayer()
        {
            return 1;
        }
        #region interherit from base class
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState globalState,
            Particle[] buffer, int[] lookup, ref int activeCount, bool ignore)
        {
            int index = 0;
            // The index advances only when the particle stays. After RemoveParticle changes lookup
            // and activeCount, the same position is examined again, and an empty range ends the
            // loop at once.
            while (index < activeCount)
            {
                int particleIndex = lookup[index];
                if (buffer[particleIndex].age >= MaxAge)
                {
                    RemoveParticle(lookup, ref activeCount, index);
                }
                else
                {
                    index++;
                }

            }
        }
        #endregion
    }
}

namespace Containment
{
    /// <summary>
    /// Removes particles by position against a domain, keeping those inside by default or those
    /// outside when Invert is set.
    /// </summary>
    class ContainmentAction : ParticleActionBase
    {
        public override int GetSortLayer()
        {
            return 1;
        }
        public bool Invert;
        public IParticleDomain Domain;
        /// <summary>
        /// Parameters: domainName@domainParameters, then optionally @invert (0/1).
        /// </summary>
        public ContainmentAction(SFXDataTable dt, int start, int duration, int interval, string parameters)
            : base(start, duration, interval)
        {
            string[] paras;
            if (!Utility.SplitStringGroup(parameters, out paras) || paras.Length < 2)
            {
                throw new System.Exception("Invalid ContainmentAction");
            }
            Domain = ParticleSystem.CreateDomain(Utility.GetStringHash(paras[0]), paras[1]);
            if (Domain == null)
            {
                throw new System.Exception("Invalid ContainmentAction");
            }
            // Same flag rule as the emitter: any third group other than "0" inverts.
            Invert = paras.Length > 2 && paras[2] != "0";
        }
        #region inherentt from base
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState globalState,
            Particle[] buffer, int[] lookup, ref int activeCount, bool ignore)
        {
            int index = 0;
            while (index < activeCount)
            {
                int particleIndex = lookup[index];
                // Within ^ Invert is true for particles to keep. With Invert false, an outside
                // particle (false ^ false) is removed; with Invert true, an inside particle (true
                // ^ true) is removed.
                if (!(Domain.Within(ref buffer[particleIndex].pos) ^ Invert))
                {
                    RemoveParticle(lookup, ref activeCount, index);
                }
                else
                {
                    index++;
                }

            }
        }
        #endregion
    }
}

namespace Movement
{
    /// <summary>
    /// Integrates one step per execution: age grows by one, and position and angle advance by the
    /// per-step velocities, so vel and rotVel are amounts per execution, not per second.
    /// </summary>
    class MoveAction : ParticleActionBase
    {
        public MoveAction(SFXDataTable dt, int start, int duration, int interval, string parameters)
            : base(start, duration, interval)
        {
        }
        #region interherit from base class
        public override int GetSortLayer()
        {
            // The largest possible layer value, so this layer is above every other action here.
            return int.MaxValue;
        }
        protected override void Execute(SFXDataTable dt,ref ParticleSystemState globalState,
            Particle[] buffer, int[] lookup, ref int activeCount, bool ignore)
        {
            for (int i = 0; i < activeCount; ++i)
            {
                int index = lookup[i];
                ++buffer[index].age;
                // Both vel and velExtend are added, so another action can add motion through
                // velExtend without changing vel.
                buffer[index].pos += buffer[index].vel;
                buffer[index].pos += buffer[index].velExtend;
                buffer[index].angle += buffer[index].rotVel;
            }
        }
        #endregion

    };
}

namespace ColorBinding
{
    /// <summary>
    /// Stores a color domain into the shared state and touches no particle. It affects only
    /// particles that EmitAction spawns after it has run, since colorD is read at emission.
    /// </summary>
    class ColorDomainAction : ParticleActionBase
    {
        public IParticleDomain ColorDomain;
        #region interherit from base class
        public override int GetSortLayer()
        {
            return -1;
        }
        protected override void Execute(SFXDataTable a, ref ParticleSystemState b,
            Particle[] buffer, int[] lookup, ref int activeCount, bool ignore)
        {
            // Assigns the reference, so the state and this action share one domain object.
            b.colorD = ColorDomain;
        }
        #endregion
        public ColorDomainAction(SFXDataTable a, int start, int duration, int interval, string parameters)
        : base(start, duration, interval)
        {
            string[] paras;
            // Needs at least the domain name and domain parameters; extra groups are ignored.
            if (!Utility.SplitStringGroup(parameters, out paras) || paras.Length < 2)
            {
                throw new System.Exception("PASourceColor parameters error, format: @color domainName@domainParameters");
            }
            IParticleDomain domain = ParticleSystem.CreateDomain(Utility.GetStringHash(paras[0]), paras[1]);
            if (domain == null)
            {
                throw new System.Exception("PAParticleFactory createdomain error");
            }
            ColorDomain = domain;
        }
    }
}

namespace VelocityBinding
{
    /// <summary>
    /// Sets the domain that EmitAction samples for each new particle's velocity, before the
    /// emitter's transform is applied.
    /// </summary>
    class VelocityDomainAction : ParticleActionBase
    {
        public IParticleDomain VelocityDomain;
        public override int GetSortLayer()
        {
            return -1;
        }
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState gs,
           Particle[] buffer, int[] lookup, ref int activeCount, bool ignore)
        {
            gs.velD = VelocityDomain;
        }
       
        /// <summary>
        /// The base receives a duration of 1 whatever duration value is passed in; the rotation and
        /// alpha binders do the same.
        /// </summary>
        public VelocityDomainAction(SFXDataTable a, int start, int duration, int interval, string parameters)
        : base(start, 1, interval)
        {
            string[] velparas;
            if (!Utility.SplitStringGroup(parameters, out velparas) || velparas.Length < 2)
            {
                throw new System.Exception("PASourceVelocity parameters error, format: @vel domainName@domainParameters");
            }
            IParticleDomain domain = ParticleSystem.CreateDomain(Utility.GetStringHash(velparas[0]), velparas[1]);
            if (domain == null)
            {
                throw new System.Exception("PAParticleFactory createdomain error");
            }
            VelocityDomain = domain;
        }
    }
}

namespace RotationBinding
{
    /// <summary>
    /// Sets the domain sampled for new particles' rotation velocity; EmitAction keeps only the X
    /// component of each sample.
    /// </summary>
    class RotationDomainAction : ParticleActionBase
    {
        public IParticleDomain RotationVelocityDomain;
        #region interherit from base class
        public override int GetSortLayer()
        {
            return -1;
        }
        protected override void Execute(SFXDataTable a, ref ParticleSystemState b,
            Particle[] buffer, int[] lookup, ref int activeCount, bool ignore)
        {
            b.rotVelD = RotationVelocityDomain;
        }
        #endregion
        public RotationDomainAction(SFXDataTable a, int start, int duration, int interval, string parameters)
        : base(start, 1, interval)
        {
            string[] velparas;
            if (!Utility.SplitStringGroup(parameters, out velparas) || velparas.Length < 2)
            {
                throw new System.Exception("PASourceRotVelocity parameters error, format: @vel domainName@domainParameters");
            }
            IParticleDomain domain = ParticleSystem.CreateDomain(Utility.GetStringHash(velparas[0]), velparas[1]);
            if (domain == null)
            {
                throw new System.Exception("PASourceRotVelocity createdomain error");
            }
            RotationVelocityDomain = domain;
        }
    }
}

namespace AlphaBinding
{
    /// <summary>
    /// Sets the domain sampled for new particles' alpha; EmitAction keeps only the X component of
    /// each sample as the color's W.
    /// </summary>
    class AlphaDomainAction : ParticleActionBase
    {
        public IParticleDomain AlphaDomain;
        #region interherit from base class
        public override int GetSortLayer()
        {
            return -1;
        }
        protected override void Execute(SFXDataTable a, ref ParticleSystemState b,
            Particle[] buffer, int[] lookup, ref int activeCount, bool ignore)
        {
            b.alphaD = AlphaDomain;
        }
        #endregion
        public AlphaDomainAction(SFXDataTable a, int start, int duration, int interval, string parameters)
        : base(start, 1, interval)
        {
            string[] alphaparas;
            if (!Utility.SplitStringGroup(parameters, out alphaparas) || alphaparas.Length < 2)
            {
                throw new System.Exception("PASourceAlpha parameters error, format: @alpha domainName@domainParameters");
            }
            IParticleDomain domain = ParticleSystem.CreateDomain(Utility.GetStringHash(alphaparas[0]), alphaparas[1]);
            if (domain == null)
            {
                throw new System.Exception("PAParticleFactory createdomain error");
            }
            AlphaDomain = domain;
        }
    }
}
