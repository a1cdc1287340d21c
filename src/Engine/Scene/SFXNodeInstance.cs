using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// The instance of ScnSceneFXNode.
    /// </summary>
    public class SFXNodeInstance
    {
        /// <summary>
        /// Generation(gen) is one of life period for a ScnSceneFXNode. Child node can be spawned within a gen, a gen has a continuous life period. 
        /// genID will changed to a new value when a new gen begin, so genID can identify a gen in common.
        /// </summary>
        public int genID = 0;

        /// <summary>
        /// The index in group of this SFXNodeInstance in gen.
        /// For root gen, genIndex is 0.
        /// </summary>
        public int genIndex = 0;

        /// <summary>
        /// How many SFXNodeInstance belong to this gen. 0 means we don't know the child number.
        /// For root gen, genNum value is -1. 
        /// </summary>
        public int genNum = 0;

        /// <summary>
        /// Count of frame after this instance is activated.
        /// </summary>
        public int activateFrame = 0;

        /// <summary>
        /// The last active frame(activateFrame) we count.
        /// </summary>
        public int endFrame = 0;

        /// <summary>
        /// Index to child SFXNodeInstance.
        /// </summary>
        public int nodeIndex;

        /// <summary>
        /// Index to parent SFXNodeInstance.
        /// </summary>
        public int parent=0;

        /// <summary>
        /// Translation of this instance.
        /// </summary>
        public Vector3 localTranslate= Vector3.Zero;

        /// <summary>
        /// Rotation of this instance.
        /// </summary>
        public Quaternion localRotate;

        /// <summary>
        /// Scale of this instance.
        /// </summary>
        public Vector3 localScale;

        /// <summary>
        /// Transform matrix.
        /// </summary>
        public Matrix globalTransform;

        /// <summary>
        /// The data intent to transfer to shader.
        /// </summary>
        public Vector4 instanceData = Vector4.Zero;

        /// <summary>
        /// Special value spawned with instance by user script.
        /// </summary>
        public float userAngle = 0;  

        /// <summary>
        /// Special value on the child node update from the parent node, can be changed by user scripr.
        /// </summary>
        public float userLocalAngle = 0;


        #region sfx resources
        /// <summary>
        /// Actor for a RenderNode.
        /// </summary>
        public RenderableActor actor;

        /// <summary>
        /// Actor for a LightNode.
        /// </summary>
        public LightActor light;

        /// <summary>
        /// Post Process of a PostProcessNode.
        /// </summary>
        public PostProcessPipeline postProcess;

        /// <summary>
        /// Particle system of a ParticleSystemNode.
        /// </summary>
        public RenderableActor psActor;

        /// <summary>
        /// A XACT cue.
        /// </summary>
        public Microsoft.Xna.Framework.Audio.Cue cue;
        #endregion

        /// <summary>
        /// The index of SFXNodeInstance list that specify child's parrent.
        /// </summary>
        public int childGenTrackAddr = 0;

        /// <summary>
        /// Every pooled resource reference starts null. A node type fills only the field it uses:
        /// actor, light, postProcess, psActor or cue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SFXNodeInstance()
        {
            // This sets instanceData to zero again even though the field initializer already did
            // so. Changing one without the other keeps the same start value.
            instanceData = Vector4.Zero;
        }



    }
}
