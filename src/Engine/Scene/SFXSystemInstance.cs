using System.Collections.Generic;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Base;
using Engine.Scene.SpecialEffect;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// One running use of an effect: its data table, and the node instances that its nodes
    /// generate frame by frame, moved by their controls and holding pooled actors and particle systems.
    /// </summary>
    public class SFXSystemInstance : ISFXSystemInstance, ISFXSystemInstanceEx
    {
        private readonly SFXSystem system;
        private readonly SFXSystemUnique unique;
        private readonly ResourceManager resourceManager;
        private readonly string name;
        private readonly SFXDataTable dataTable = new SFXDataTable();
        private readonly SFXNodeData[] nodeDatas;
        private readonly bool[] isChild;
        private readonly int[] rootGenerated;
        // Node instances by slot; a freed slot is null until reused, so parent slots stay valid.
        private readonly List<SFXNodeInstance> slots = new List<SFXNodeInstance>();
        private readonly Stack<int> freeSlots = new Stack<int>();
        private readonly Dictionary<SFXNodeInstance, int[]> childGenerated = new Dictionary<SFXNodeInstance, int[]>();
        private bool active;
        private int frame;
        private float pendingFrames;
        private int genCounter;

        public SFXSystemInstance(SFXSystem system, SFXSystemUnique unique, ResourceManager resourceManager, string name)
        {
            this.system = system;
            this.unique = unique;
            this.resourceManager = resourceManager;
            this.name = name;
            SFXNode[] nodes = system.GetNodes();
            this.nodeDatas = new SFXNodeData[nodes.Length];
            this.isChild = new bool[nodes.Length];
            this.rootGenerated = new int[nodes.Length];
            for (int i = 0; i < nodes.Length; i++)
            {
                this.nodeDatas[i] = new SFXNodeData();
                for (int child = nodes[i].firstChild; child >= 0 && child < nodes[i].firstChild + nodes[i].childNum; child++)
                    this.isChild[child] = true;
            }
            this.CurrentState = system.DefaultState;
            this.Transform = Matrix.Identity;
        }

        public float FPS { get; set; }

        public float PerformanceTimeTest { get; set; }

        public SFXDataTable DataTable
        {
            get { return this.dataTable; }
        }

        /// <summary>
        /// The world transform root nodes follow; the actor holding the instance sets it.
        /// </summary>
        public Matrix Transform { get; set; }

        /// <summary>
        /// The state name last switched to, starting at the effect's default state.
        /// </summary>
        public string CurrentState { get; set; }

        public bool IsActive
        {
            get { return this.active; }
        }

        /// <summary>
        /// True when stopped, or when no node instance is alive and no root node will generate
        /// again (a node living forever never finishes).
        /// </summary>
        public bool IsFinished
        {
            get
            {
                if (!this.active)
                    return true;
                foreach (SFXNodeInstance instance in this.slots)
                {
                    if (instance != null)
                        return false;
                }
                SFXNodeUnique[] states = this.unique.GetNodes();
                for (int i = 0; i < states.Length; i++)
                {
                    int lastFrame = states[i].generateEndFrame > states[i].generateStartFrame ? states[i].generateEndFrame - 1 : states[i].generateStartFrame;
                    if (!this.isChild[i] && states[i].active && this.frame <= lastFrame)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The live node instances (freed slots are null).
        /// </summary>
        public IList<SFXNodeInstance> NodeInstances
        {
            get { return this.slots; }
        }

        public void ActiveNode(string name, bool active)
        {
            SFXNode[] nodes = this.system.GetNodes();
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].nodeName == name)
                    this.unique.GetNodes()[i].active = active;
            }
        }

        /// <summary>
        /// Starts the effect over from frame 0.
        /// </summary>
        public void Activate()
        {
            this.FreeAll();
            this.active = true;
            this.frame = 0;
            this.pendingFrames = 0f;
            this.genCounter = FastFunctions.Instance.FastRandInt() & 0xFFFF;
            System.Array.Clear(this.rootGenerated, 0, this.rootGenerated.Length);
        }

        /// <summary>
        /// Stops the effect and returns every node's resources to their pools.
        /// </summary>
        public void Deactivate()
        {
            this.active = false;
            this.FreeAll();
        }

        /// <summary>
        /// Runs deltaTime × FPS whole frames (the remainder carries over).
        /// </summary>
        public void Update(float deltaTime, ViewState viewState)
        {
            if (!this.active)
                return;
            this.pendingFrames += deltaTime * this.FPS;
            while (this.pendingFrames >= 1f)
            {
                this.pendingFrames -= 1f;
                this.StepFrame(viewState);
            }
        }

        public int GetDataHandleByID(int dataID)
        {
            return this.dataTable.GetDataHandleByID(dataID);
        }

        public void SetData(int handle, Vector3 v)
        {
            this.dataTable.SetData(handle, ref v);
        }

        public bool GetData(int handle, ref Vector3 outResult)
        {
            return this.dataTable.GetData(handle, ref outResult);
        }

        /// <summary>
        /// The index of the first node whose nodeID is nameID; -1 when none is.
        /// </summary>
        public int GetNodeIndexByNameID(int nameID)
        {
            SFXNode[] nodes = this.system.GetNodes();
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].nodeID == nameID)
                    return i;
            }
            return -1;
        }

        public void ClearAllRPC()
        {
            foreach (SFXNodeData data in this.nodeDatas)
            {
                data.rpc = null;
                data.transformRPC = null;
            }
        }

        /// <summary>
        /// The hook called with the node index whenever one of its instances is generated.
        /// </summary>
        public void SetRPC(int nodeIndex, SFXNodeInstanceRPC rpc)
        {
            this.nodeDatas[nodeIndex].rpc = rpc;
        }

        /// <summary>
        /// The hook called with the node index each frame after an instance's transform is updated.
        /// </summary>
        public void SetTransformRPC(int nodeIndex, SFXNodeInstanceRPC rpc)
        {
            this.nodeDatas[nodeIndex].transformRPC = rpc;
        }

        private void StepFrame(ViewState viewState)
        {
            SFXNode[] nodes = this.system.GetNodes();
            for (int i = 0; i < nodes.Length; i++)
            {
                if (!this.isChild[i])
                    this.Generate(i, -1, this.frame, this.rootGenerated, i);
            }
            // Instances generated during the loop are appended and so updated in their first frame.
            for (int slot = 0; slot < this.slots.Count; slot++)
            {
                SFXNodeInstance instance = this.slots[slot];
                if (instance == null)
                    continue;
                if (instance.activateFrame >= instance.endFrame)
                {
                    this.Free(slot);
                    continue;
                }
                this.UpdateNode(instance, viewState);
                SFXNode node = nodes[instance.nodeIndex];
                for (int child = 0; child < node.childNum; child++)
                    this.Generate(node.firstChild + child, slot, instance.activateFrame, this.childGenerated[instance], child);
                instance.activateFrame++;
            }
            this.frame++;
        }

        /// <summary>
        /// Generates instances of a node under a parent slot (-1: the effect) whose age is time:
        /// generateNum (+ up to generateNumVar) at the start frame, and again every generateInterval
        /// frames (every frame when 0) until the end frame, at most generateLimit in all when it is positive.
        /// </summary>
        private void Generate(int nodeIndex, int parentSlot, int time, int[] generated, int countIndex)
        {
            SFXNode node = this.system.GetNodes()[nodeIndex];
            SFXNodeUnique state = this.unique.GetNodes()[nodeIndex];
            if (!state.active || time < state.generateStartFrame)
                return;
            int elapsed = time - state.generateStartFrame;
            if (state.generateEndFrame > state.generateStartFrame)
            {
                if (time >= state.generateEndFrame || (node.generateInterval > 0 && elapsed % node.generateInterval != 0))
                    return;
            }
            else if (elapsed != 0)
            {
                return;
            }
            int count = state.generateNum + (node.generateNumVar > 0 ? FastFunctions.Instance.FastRandInt() % (node.generateNumVar + 1) : 0);
            if (node.generateLimit > 0)
                count = System.Math.Min(count, node.generateLimit - generated[countIndex]);
            if (count <= 0)
                return;
            generated[countIndex] += count;
            this.genCounter++;
            for (int i = 0; i < count; i++)
                this.Spawn(node, nodeIndex, parentSlot, i, count);
        }

        private void Spawn(SFXNode node, int nodeIndex, int parentSlot, int genIndex, int genNum)
        {
            SFXNodeData data = this.nodeDatas[nodeIndex];
            SFXNodeInstance instance = new SFXNodeInstance();
            instance.genID = this.genCounter;
            instance.genIndex = genIndex;
            instance.genNum = genNum;
            instance.nodeIndex = nodeIndex;
            instance.parent = parentSlot;
            instance.localRotate = Quaternion.Identity;
            instance.localScale = Vector3.One;
            instance.globalTransform = parentSlot < 0 ? this.Transform : this.slots[parentSlot].globalTransform;
            int life = node.generateLifeMin + (node.generateLifeMax > node.generateLifeMin ? FastFunctions.Instance.FastRandInt() % (node.generateLifeMax - node.generateLifeMin + 1) : 0);
            instance.endFrame = life > 0 ? life : int.MaxValue;
            if (node.particleSystemIndex >= 0)
            {
                SFXParticleSystem desc = this.system.GetParticleSystems()[node.particleSystemIndex];
                ParticleSystem particleSystem = data.GetNewParticleSystem();
                particleSystem.Init(desc.desc, this.dataTable, desc.local);
                instance.psActor = particleSystem;
            }
            if (node.appearanceIndex >= 0)
                instance.actor = data.GetNewActor();
            if (node.lightIndex >= 0)
                instance.light = data.GetNewLight();
            if (node.fullscreenEffectIndex >= 0)
                instance.postProcess = data.GetNewPostProcess();
            if (node.childNum > 0)
                this.childGenerated[instance] = new int[node.childNum];
            int slot = this.freeSlots.Count > 0 ? this.freeSlots.Pop() : this.slots.Count;
            if (slot == this.slots.Count)
                this.slots.Add(instance);
            else
                this.slots[slot] = instance;
            if (data.rpc != null)
                data.rpc(nodeIndex);
        }

        /// <summary>
        /// Applies the node's controls to the instance's kept values, then places it under its
        /// parent as the node inherits, and moves its resources there.
        /// </summary>
        private void UpdateNode(SFXNodeInstance instance, ViewState viewState)
        {
            SFXNode node = this.system.GetNodes()[instance.nodeIndex];
            int seed = (instance.genID * 1024 + instance.genIndex) * 8;
            if (node.controllers != null)
            {
                foreach (ISFXControl control in node.controllers)
                    control.Update(this.dataTable, ref instance.userLocalAngle, ref instance.instanceData, ref instance.localScale, ref instance.localRotate, ref instance.localTranslate, instance.activateFrame, instance.genIndex, instance.genNum, seed, 0);
            }
            Matrix parent = instance.parent < 0 ? this.Transform : this.slots[instance.parent].globalTransform;
            Vector3 scale, translation;
            Quaternion rotation;
            parent.Decompose(out scale, out rotation, out translation);
            SFXNode.InheritTransform inherit = node.inheriteTranslationOnly ? SFXNode.InheritTransform.Translate : node.inheritTransform;
            if (inherit == SFXNode.InheritTransform.None)
                parent = Matrix.Identity;
            else if (inherit == SFXNode.InheritTransform.Translate)
                parent = Matrix.CreateTranslation(translation);
            else if (inherit == SFXNode.InheritTransform.Rotate)
                parent = Matrix.CreateFromQuaternion(rotation);
            else if (inherit == SFXNode.InheritTransform.Scale)
                parent = Matrix.CreateScale(scale);
            Matrix local = Matrix.CreateScale(instance.localScale) * Matrix.CreateFromQuaternion(instance.localRotate) * Matrix.CreateTranslation(instance.localTranslate);
            instance.globalTransform = local * parent;
            SFXNodeData data = this.nodeDatas[instance.nodeIndex];
            if (data.transformRPC != null)
                data.transformRPC(instance.nodeIndex);
            if (instance.actor != null)
                instance.actor.SetGlobalTransform(instance.globalTransform);
            if (instance.light != null)
                instance.light.SetGlobalTransform(instance.globalTransform);
            if (instance.psActor != null)
                ((ParticleSystem)instance.psActor).Step(instance.globalTransform, viewState);
        }

        /// <summary>
        /// Frees a slot and, first, every instance generated under it; resources go back to the node's pools.
        /// </summary>
        private void Free(int slot)
        {
            SFXNodeInstance instance = this.slots[slot];
            this.slots[slot] = null;
            this.freeSlots.Push(slot);
            for (int i = 0; i < this.slots.Count; i++)
            {
                if (this.slots[i] != null && this.slots[i].parent == slot)
                    this.Free(i);
            }
            SFXNodeData data = this.nodeDatas[instance.nodeIndex];
            if (instance.psActor != null)
                data.RecycleParticleSystem((ParticleSystem)instance.psActor);
            if (instance.actor != null)
                data.RecycleActor(instance.actor);
            if (instance.light != null)
                data.RecycleLight(instance.light);
            if (instance.postProcess != null)
                data.RecyclePostProcess(instance.postProcess);
            this.childGenerated.Remove(instance);
        }

        private void FreeAll()
        {
            for (int slot = 0; slot < this.slots.Count; slot++)
            {
                if (this.slots[slot] != null)
                    this.Free(slot);
            }
            this.slots.Clear();
            this.freeSlots.Clear();
        }
    }
}
