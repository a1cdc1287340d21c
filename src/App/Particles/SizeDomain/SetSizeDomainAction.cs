/*
 * Builds a particle domain once from paramString and, on each Execute call, stores it as the size
 * domain in the shared ParticleSystemState. No particle is modified; only state.sizeD changes, and
 * it always receives the same instance.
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
namespace App.Particles.SizeDomain
{
	internal class SetSizeDomainAction : ParticleActionBase
	{
		public IParticleDomain Domain;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			// Sort layer -1, where every per-particle modifier in these files returns 2.
			return -1;
		}

		/// <summary>
		/// The flag argument is not used; the base constructor always receives 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SetSizeDomainAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, 1, simulationStepOffset)
		{
			string[] strings;
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 2)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(165668));
			}
			// The hash of the first group and the raw second group are passed to
			// ParticleSystem.CreateDomain. A null result throws, so a constructed instance always
			// holds a domain.
			IParticleDomain particleDomain = ParticleSystem.CreateDomain(Utility.GetStringHash(strings[0]), strings[1]);
			if (particleDomain == null)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(165730));
			}
			Domain = particleDomain;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			// This replaces whatever size domain the state held before.
			state.sizeD = Domain;
		}
	}
}
