using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Engine.Base;

namespace Engine.Scene
{
    /// <summary>
    /// This class carries some RPC delegate pointers and trackChildNum.
    /// </summary>
    public class SFXNodeData
    {
        /// <summary>
        /// The trackChildNum indicate an Index to the SFXNodeInstance) in a list.
        /// </summary>
        public int trackChildNum;

        /// <summary>
        /// RPC delegate referenced store.
        /// </summary>
        public SFXNodeInstanceRPC rpc;


        /// <summary>
        /// RPC delegate referenced store for transform Update.
        /// </summary>
        public SFXNodeInstanceRPC transformRPC; 


        #region Resource Recycle
        /// <summary>
        /// This pool is created only on first use, by either the get or the recycle call. Nodes
        /// that never use post-processing therefore allocate no pool.
        /// </summary>
        ObjectPool<PostProcessPipeline> ppPool;
        /// <summary>
        /// Return a New PostProcessPipeline for use, this object will recycle after iT's ref count turn zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostProcessPipeline GetNewPostProcess()
        {
            if (ppPool == null)
            {
                ppPool = new ObjectPool<PostProcessPipeline>(1);
            }
            PostProcessPipeline pp = null;
            // GetObject writes its result through the ref argument, so pp must be read after this
            // call and not before.
            ppPool.GetObject(ref pp);

            return pp;
        }

        /// <summary>
        /// Notify system(Resource Recycle System) that you have finish using the PostProcessPipeline, system will not destory it until 
        /// ref count turn to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecyclePostProcess(PostProcessPipeline pp)
        {
            // Recycling is allowed before any get. It creates the pool so the returned object has
            // somewhere to go.
            if (ppPool == null)
            {
                ppPool = new ObjectPool<PostProcessPipeline>(1);
            }

            ppPool.PutObject(pp);
        }

        /// <summary>
        /// The actor and particle pools are built eagerly with every SFXNodeData. Unlike the
        /// post-process and light pools, they need no null check.
        /// </summary>
        ObjectPool<RenderableActor> actorPool = new ObjectPool<RenderableActor>(4);
        /// <summary>
        /// Return a New RenderObjectActor for use, this object will recycle after iT's ref count turn zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderableActor GetNewActor()
        {
            RenderableActor a =null;
            actorPool.GetObject(ref a);
            // The caller owns the returned actor until it passes the actor to RecycleActor. The
            // pool does not track it in between.
            return a; ;
        }

        /// <summary>
        /// Notify system(Resource Recycle System) that you have finish using the RenderableActor, system will not destory it until 
        /// ref count turn to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecycleActor(RenderableActor actor)
        {
            actorPool.PutObject(actor);
        }

        /// <summary>
        /// The light pool uses the same lazy creation as the post-process pool. Both get and
        /// recycle must keep the null check.
        /// </summary>
        ObjectPool<LightActor> lightPool;
        /// <summary>
        /// Return a New RenderLightActor for use, this object will recycle after iT's ref count turn zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LightActor GetNewLight()
        {
            if (lightPool == null)
            {
                lightPool = new ObjectPool<LightActor>(1);
            }
            LightActor light = null;
            lightPool.GetObject(ref light); 
            return light;
        }

        /// <summary>
        /// Notify system(Resource Recycle System) that you have finish using the RenderLightActor, system will not destory it until 
        /// ref count turn to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecycleLight(LightActor light)
        {
            if (lightPool == null)
            {
                lightPool = new ObjectPool<LightActor>(1);
            }

            lightPool.PutObject(light);
        }

        /// <summary>
        /// Particle systems come from this pool. They are stored in an instance as a
        /// RenderableActor through psActor.
        /// </summary>
        ObjectPool<ParticleSystem> psPotPool = new ObjectPool<ParticleSystem>(4);
        /// <summary>
        /// Return a new ParticleSystem for use, ps will recycle itself when reach the end of life.
        /// You may want to recycle this ParticleSystem by yourself when reach the end life, this ParticleSystem can be reuse if possible.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParticleSystem GetNewParticleSystem()
        {

            ParticleSystem ps = null;
            psPotPool.GetObject(ref ps);
       
         
            return ps;
        }
        /// <summary>
        /// If the ParticleSystem has reach the end of life and you don't want it to recycle itself automatically, you can explicitly call
        /// RecycleParticleSystem on ResourcePool, the system will not destory it until ref count turn to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecycleParticleSystem(ParticleSystem ps)
        {
            // An explicit recycle puts the system back into the same pool GetNewParticleSystem
            // draws from. It becomes available for reuse by the next request.
            psPotPool.PutObject(ps);
        }
        #endregion

    }
}
