using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using App.Sfx.Factory;
using com.talrerex.HurricaneXOL.Engine;
using Engine;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;

namespace AppHost
{
    /// <summary>
    /// Particle-system descriptions and effects: loaded once from content by name, and effect actors
    /// pooled per name.
    /// </summary>
    public partial class GameContext
    {
        /// <summary>
        /// The effect used for a name that has no file of its own.
        /// </summary>
        private const string PlaceholderSfxName = "placeholder";

        private ResourceManager resourceManager;
        private readonly Dictionary<string, ParticleSystemDesc> particleSystemDescs = new Dictionary<string, ParticleSystemDesc>();
        private readonly Dictionary<string, SFXSystem> sfxSystems = new Dictionary<string, SFXSystem>();
        private readonly Dictionary<string, Stack<SFXActor>> sfxActorPools = new Dictionary<string, Stack<SFXActor>>();

        /// <summary>
        /// The textures of the device the Display was built on (InitInterface).
        /// </summary>
        public ResourceManager GetResourceManager()
        {
            return this.resourceManager;
        }

        /// <summary>
        /// Reads ParticleSystem/&lt;name&gt;.system.xml (Misc) once:
        /// &lt;ParticleSystem maxParticles textureName&gt; with a &lt;Template&gt; (ParticlePoolTemplateData
        /// fields as attributes) and &lt;Action key start duration interval parameters/&gt; records.
        /// </summary>
        public ParticleSystemDesc LoadParticleSystem(string name)
        {
            ParticleSystemDesc desc;
            if (this.particleSystemDescs.TryGetValue(name, out desc))
                return desc;
            XmlElement root = LoadXml(PackingOptions.Misc, "ParticleSystem/" + name + ".system.xml");
            desc = ReadFields(root, new ParticleSystemDesc());
            XmlNode template = root.SelectSingleNode("Template");
            desc.template = template == null ? new ParticlePoolTemplateData() : ReadFields(template, new ParticlePoolTemplateData());
            List<ParticleSystemDesc.ActionRecord> actions = new List<ParticleSystemDesc.ActionRecord>();
            foreach (XmlNode action in root.SelectNodes("Action"))
                actions.Add(ReadFields(action, new ParticleSystemDesc.ActionRecord()));
            desc.actions = actions.ToArray();
            this.particleSystemDescs[name] = desc;
            return desc;
        }

        /// <summary>
        /// An inactive effect actor named name: a pooled one, or a new one over the effect loaded
        /// (once) from Sfx/&lt;name&gt;.xml, or from the placeholder effect when that file is missing.
        /// </summary>
        public SFXActor CreateSfxActor(string name)
        {
            Stack<SFXActor> pool;
            if (this.sfxActorPools.TryGetValue(name, out pool) && pool.Count > 0)
                return pool.Pop();
            SFXSystem system;
            if (!this.sfxSystems.TryGetValue(name, out system))
            {
                system = this.LoadSfxSystem(name);
                this.sfxSystems[name] = system;
            }
            SFXActor actor = new SFXActor(system.CreateInstance(this.GetResourceManager()));
            actor.SetName(name);
            return actor;
        }

        /// <summary>
        /// Takes the actor out of the scene and back into its name's pool.
        /// </summary>
        public void ReleaseSfxActor(string name, SFXActor actor)
        {
            actor.DetachFromParent();
            this.ScheduleActor(name, actor);
        }

        /// <summary>
        /// Stops an actor already out of the scene and keeps it for the next CreateSfxActor(name).
        /// </summary>
        public void ScheduleActor(string name, SFXActor actor)
        {
            actor.Deactivate();
            Stack<SFXActor> pool;
            if (!this.sfxActorPools.TryGetValue(name, out pool))
            {
                pool = new Stack<SFXActor>();
                this.sfxActorPools[name] = pool;
            }
            pool.Push(actor);
        }

        /// <summary>
        /// &lt;SFXSystem fps defaultState performanceTestTime&gt; holding, in index order,
        /// &lt;Data/&gt;, &lt;ParticleSystem name/&gt; (a particle-system name), &lt;Appearance/&gt;,
        /// &lt;Light/&gt;, &lt;PostProcess/&gt;, &lt;Sound/&gt; and &lt;Node/&gt; elements whose
        /// attributes are their class's fields; a node's &lt;Control typeId startTime
        /// startTimeRandom duration durationRandom repeatInterval preMultiply parameters/&gt;
        /// children become its controllers (one that cannot be built is logged and left out).
        /// </summary>
        private SFXSystem LoadSfxSystem(string name)
        {
            string path = "Sfx/" + name + ".xml";
            if (!FileSystem.Instance.FileExist(PackingOptions.Sfx, path))
                path = "Sfx/" + PlaceholderSfxName + ".xml";
            XmlElement root = LoadXml(PackingOptions.Sfx, path);
            SFXData[] datas = ReadAll<SFXData>(root, "Data");
            List<SFXParticleSystem> particleSystems = new List<SFXParticleSystem>();
            foreach (XmlNode element in root.SelectNodes("ParticleSystem"))
            {
                SFXParticleSystem particleSystem = ReadFields(element, new SFXParticleSystem());
                particleSystem.desc = this.LoadParticleSystem(Utility.GetStringAttribute(element, "name"));
                particleSystems.Add(particleSystem);
            }
            List<SFXNode> nodes = new List<SFXNode>();
            foreach (XmlNode element in root.SelectNodes("Node"))
            {
                SFXNode node = ReadFields(element, new SFXNode());
                List<ISFXControl> controls = new List<ISFXControl>();
                foreach (XmlNode control in element.SelectNodes("Control"))
                {
                    try
                    {
                        ISFXControl built = SfxControlFactory.GetInstance().CreateControl(datas, Utility.GetIntAttribute(control, "typeId", -1),
                            Utility.GetIntAttribute(control, "startTime", 0), Utility.GetIntAttribute(control, "startTimeRandom", 0),
                            Utility.GetIntAttribute(control, "duration", 0), Utility.GetIntAttribute(control, "durationRandom", 0),
                            Utility.GetIntAttribute(control, "repeatInterval", 0), Utility.GetBoolAttribute(control, "preMultiply", false),
                            Utility.GetStringAttribute(control, "parameters"));
                        if (built != null)
                            controls.Add(built);
                    }
                    catch (TargetInvocationException)
                    {
                        Log.Instance.Warn("Failed to create control of effect:[{0}]", new object[] { name });
                    }
                }
                node.controllers = controls.ToArray();
                nodes.Add(node);
            }
            SFXSystem system = new SFXSystem(nodes.ToArray(), ReadAll<SFXPostProcess>(root, "PostProcess"), particleSystems.ToArray(),
                ReadAll<SFXAppearance>(root, "Appearance"), ReadAll<SFXLight>(root, "Light"), ReadAll<SFXSound>(root, "Sound"), datas,
                Utility.GetFloatAttribute(root, "fps", 25f), name, Utility.GetFloatAttribute(root, "performanceTestTime", 0f));
            system.DefaultState = Utility.GetStringAttribute(root, "defaultState");
            return system;
        }

        private static XmlElement LoadXml(PackingOptions option, string path)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            using (Stream stream = FileSystem.Instance.LoadStream(option, path))
            {
                if (stream == null)
                    throw new FileNotFoundException(path);
                document.Load(stream);
            }
            return document.DocumentElement;
        }

        private static T[] ReadAll<T>(XmlElement root, string elementName) where T : new()
        {
            List<T> items = new List<T>();
            foreach (XmlNode element in root.SelectNodes(elementName))
                items.Add(ReadFields(element, new T()));
            return items.ToArray();
        }

        /// <summary>
        /// Sets each public field named by an attribute (invariant numbers, enum names, "x y z"
        /// vectors); attributes naming no field are left to the caller.
        /// </summary>
        private static T ReadFields<T>(XmlNode element, T target)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                FieldInfo field = typeof(T).GetField(attribute.Name);
                if (field == null)
                    continue;
                object value;
                if (field.FieldType == typeof(Vector3))
                    value = Utility.GetVector3FromString(attribute.Value);
                else if (field.FieldType.IsEnum)
                    value = Enum.Parse(field.FieldType, attribute.Value);
                else
                    value = Convert.ChangeType(attribute.Value, field.FieldType, CultureInfo.InvariantCulture);
                field.SetValue(target, value);
            }
            return target;
        }
    }
}
