/*
 * Builds a particle domain once from paramString and, each time Execute runs, stores it as the
 * angle domain in the shared ParticleSystemState. Particles are not touched here; only
 * state.angleD changes. The same domain instance is handed over on every call.
 */
using System;
using System.Runtime.CompilerServices;
using Engine;
using Engine.Base;
using Engine.BaseData;
using Engine.Data;
using Engine.Graphics;
using Engine.Scene;
using Engine.World;
using Engine.World.Entity;
using Microsoft.Xna.Framework;
using Action = Engine.Scene.Action;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using Random = Engine.Base.Random;
using Utility = Engine.Base.Utility;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
namespace App.Particles.AngleDomain
{
	internal class SetAngleDomainAction : ParticleActionBase
	{
		public IParticleDomain Domain;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			// Sort layer -1, where every per-particle modifier in these files returns 2.
			return -1;
		}

		/// <summary>
		/// The constructor ignores its flag argument and passes 1 to the base constructor instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SetAngleDomainAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, 1, simulationStepOffset)
		{
			string[] strings;
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 2)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(165792));
			}
			// The hash of the first group and the raw second group go to
			// ParticleSystem.CreateDomain. A null result throws, so Domain is never left unset
			// after construction.
			IParticleDomain particleDomain = ParticleSystem.CreateDomain(Utility.GetStringHash(strings[0]), strings[1]);
			if (particleDomain == null)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(165856));
			}
			Domain = particleDomain;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			// This overwrites any angle domain set earlier in the same state.
			state.angleD = Domain;
		}
	}
}
