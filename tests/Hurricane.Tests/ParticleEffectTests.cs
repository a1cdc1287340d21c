/*
 * Tests the particle and effect systems against content under the test's Content folder. The
 * constructor points the file system at that folder and maps its categories, and since xUnit makes
 * a new instance for each test, every test starts from that setup. The tests go from the bottom
 * up: a single particle system stepped frame by frame, the emitter domains built from a name hash
 * and a parameter string, every control id the factory knows with its active window, and finally a
 * whole effect written as XML, loaded into a pooled actor and run frame by frame. Expected values
 * are worked out from the placeholder content and the parameters each test passes in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using AppHost;
using App.Sfx.Factory;
using Engine.Base;
using Engine.Scene;
using com.talrerex.HurricaneXOL.Engine;

namespace Hurricane.Tests
{
    public class ParticleEffectTests
    {
        public ParticleEffectTests()
        {
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            FileSystem.Instance.MapCategories();
        }

        [Fact]
        public void PlaceholderParticleSystemEmitsMovesFadesAndRetires()
        {
            ParticleSystemDesc desc = GameContext.GetInstance().LoadParticleSystem("placeholder");
            ParticleSystem system = new ParticleSystem();
            // Only the particle system is exercised here, so an empty data table is enough.
            system.Init(desc, new SFXDataTable(), false);
            for (int frame = 0; frame < 60; frame++)
            {
                // The emitter sits at x = 1 every frame, which is why every particle's x stays 1.
                system.Step(Matrix.CreateTranslation(1, 0, 0), null);
                // Two a frame, each removed when it reaches age 30: 30 frames' worth stay.
                Assert.Equal(Math.Min(2 * (frame + 1), 60), system.ActiveCount);
                // Lookup maps each active slot to an index in Particles, so only the first
                // ActiveCount entries of Lookup are live.
                for (int i = 0; i < system.ActiveCount; i++)
                {
                    Particle p = system.Particles[system.Lookup[i]];
                    // Age starts at 1 on the step that emits a particle and never passes 30, since
                    // particles reaching 30 are removed.
                    Assert.InRange(p.age, 1, 30);
                    Assert.Equal(1f, p.pos.X, 4);
                    // Rises 0.05 a frame: a particle of age 10 sits at y = 0.5 and one of age 30
                    // at y = 1.5.
                    Assert.Equal(0.05f * p.age, p.pos.Y, 4);
                    // Alpha falls 0.03 a frame, from 0.97 at age 1 to 0.1 at age 30.
                    Assert.Equal(1f - 0.03f * p.age, p.color.W, 4);
                    Assert.Equal(new Vector2(0.5f, 0.5f), p.size);
                }
            }
        }

        [Fact]
        public void DomainNamesBuildTheirShapesAndKeepGeneratedPointsWithin()
        {
            // Parameter strings split into groups at commas, each group holding space-separated
            // numbers. Circle, ring, disc and fields all build a RingDomain, with two or three
            // numbers after the two vectors.
            var cases = new (string name, string parameters, string type)[]
            {
                ("point", "1 2 3", "PointParticleDomain"),
                ("line", "0 0 0,1 0 0", "LineDomain"),
                ("circle", "0 0 0,0 0 1,2,2", "RingDomain"),
                ("ring", "0 0 0,0 0 1,2,1", "RingDomain"),
                ("disc", "0 0 0,0 0 1,2", "RingDomain"),
                ("fields", "0 0 0,0 0 1,2", "RingDomain"),
                ("constant", "0 0 0,1", "GaussianDomain"),
                ("box", "1 1 1,-1 2 0", "BoxDomain"),
                ("sphere", "1 0 0,2", "SphereDomain"),
                ("sphericalShell", "0 0 0,3,2", "SphereDomain"),
                ("cylinder", "0 0 0,0 0 4,1,0.5", "CylinderDomain"),
            };
            foreach (var c in cases)
            {
                // Domains are looked up by the hash of their name rather than by the string
                // itself.
                IParticleDomain domain = ParticleSystem.CreateDomain(Utility.GetStringHash(c.name), c.parameters);
                Assert.Equal(c.type, domain.GetType().Name);
                // Points, lines and rings have no volume and the Gaussian tests by chance.
                if (c.type == "BoxDomain" || c.type == "SphereDomain" || c.type == "CylinderDomain")
                {
                    for (int i = 0; i < 200; i++)
                    {
                        Vector3 point;
                        domain.Generate(out point);
                        // The message names the domain and the point, so a failure shows which
                        // shape produced it.
                        Assert.True(domain.Within(ref point), c.name + " " + point);
                    }
                }
            }
            Vector3 hollow = new Vector3(0, 0, 1);
            // The point lies 1 from the centre, nearer than both 2 and 3, so it falls in the
            // shell's hollow and must count as outside.
            Assert.False(ParticleSystem.CreateDomain(Utility.GetStringHash("sphericalShell"), "0 0 0,3,2").Within(ref hollow));
            // A name the factory does not know yields null rather than a domain.
            Assert.Null(ParticleSystem.CreateDomain(Utility.GetStringHash("cone"), "0 0 0"));
        }

        [Fact]
        public void EveryControlIdChangesItsNodeOnlyInsideItsWindow()
        {
            // The control id is the position in this list, so the entries must keep the factory's
            // id order.
            var cases = new (string type, string parameters)[]
            {
                ("TranslateControl", "1 0 0"), ("ScaleControl", "2"), ("FixedRotationControl", "0 0 1@90"),
                ("TargetRotationControl", "0 0 1@90"), ("AxisSpinControl", "0 0 1@0,180"), ("RandomAxisSpinControl", "0 0 1@0 0 1@1,2"),
                ("RandomRotationControl", "0 0 1@0 0 1@1,2"), ("CircularOffsetControl", "1@1 0 0@0 1 0"), ("RingOffsetControl", "1 2"),
                ("SequencedOffsetControl", "1 0 0@0 1 0"), ("SeekTargetControl", "3 3 3"), ("MatrixTransformControl", "1 0 0@0 0 1@90"),
                ("ColorFadeModifier", "1 0 0 1@0 1 0 1@1"), ("ColorOffsetModifier", "0.1 0.1 0.1 0.1"), ("PointAttractionModifier", "5 5 5"),
                ("PositionOffsetModifier", "1 1 1@2 2 2"), ("PositionRangeSeekModifier", "1 1 1@2 2 2"), ("RandomPositionTarget", "1 1 1@2 2 2"),
                ("RandomRotationModifier", "10,30"), ("RotationSpinModifier", "10"), ("RotationWaveModifier", "90@10"),
                ("TargetSeekModifier", "0@1"), ("VelocityBlendModifier", "2 2 2@3 3 3@1"),
            };
            SFXData[] datas = { new SFXData { dataID = 7, defaultValue = new Vector3(3, 0, 0) } };
            SFXDataTable table = new SFXDataTable();
            // Registers data id 7 with default (3, 0, 0) so that controls reading that data find a
            // value.
            table.RegisterData(7, ref datas[0].defaultValue);
            for (int id = 0; id < cases.Length; id++)
            {
                // Active for node ages 2 to 4.
                ISFXControl control = SfxControlFactory.GetInstance().CreateControl(datas, id, 2, 0, 3, 0, 0, false, cases[id].parameters);
                Assert.Equal(cases[id].type, control.GetType().Name);
                // Time 1 comes before the window and time 5 after it; time 2 is inside, and it is
                // tested last so that a control changing state on a call outside the window would
                // still be caught.
                foreach (int time in new[] { 1, 5, 2 })
                {
                    // Every call starts from neutral values, so any difference from them
                    // afterwards counts as a change.
                    float angle = 0f;
                    Vector4 color = Vector4.One;
                    Vector3 scale = Vector3.One, position = Vector3.One;
                    Quaternion rotation = Quaternion.Identity;
                    control.Update(table, ref angle, ref color, ref scale, ref rotation, ref position, time, 1, 2, 100, 0);
                    bool changed = angle != 0f || color != Vector4.One || scale != Vector3.One || position != Vector3.One || rotation != Quaternion.Identity;
                    Assert.True(changed == (time == 2), cases[id].type + " at " + time);
                }
            }
            // An id past the end of the list yields null.
            Assert.Null(SfxControlFactory.GetInstance().CreateControl(datas, 99, 0, 0, 0, 0, 0, false, ""));
            // A record the class refuses surfaces from its constructor; the effect loader skips it.
            Assert.Throws<TargetInvocationException>(() => SfxControlFactory.GetInstance().CreateControl(datas, 21, 0, 0, 0, 0, 0, false, "5@1"));
        }

        [Fact]
        public void EffectNodesComeAliveByFrameCarryControlsRunParticlesAndActorsArePooled()
        {
            string path = AppContext.BaseDirectory + "Content/Sfx/node-test.xml";
            // A root node (index 0) with one translate control over five frames and a particle
            // system, and a child node (index 1) that spawns two instances from frame 3, each
            // living four frames, using the one appearance.
            File.WriteAllText(path,
                "<SFXSystem fps='25' defaultState='On'><ParticleSystem name='placeholder'/>" +
                "<Node nodeID='10' nodeName='root' active='true' firstChild='1' childNum='1' generateNum='1' generateLimit='1' particleSystemIndex='0' fullscreenEffectIndex='-1' lightIndex='-1' appearanceIndex='-1' soundIndex='-1'>" +
                "<Control typeId='0' duration='5' parameters='0 1 0'/></Node>" +
                "<Node nodeID='11' nodeName='child' active='true' firstChild='-1' childNum='0' generateStartFrame='3' generateNum='2' generateLimit='2' generateLifeMin='4' generateLifeMax='4' particleSystemIndex='-1' fullscreenEffectIndex='-1' lightIndex='-1' appearanceIndex='0' soundIndex='-1'>" +
                "<Control typeId='11' parameters='0 0 2'/></Node><Appearance/></SFXSystem>");
            try
            {
                GameContext context = GameContext.GetInstance();
                SFXActor actor = context.CreateSfxActor("node-test");
                SFXSystemInstance instance = actor.Instance;
                int generated = 0;
                // Counts each time the child node fires its callback, one per spawned instance.
                instance.SetRPC(instance.GetNodeIndexByNameID(11), node => generated++);
                actor.SetLocalTransform(Matrix.CreateTranslation(10, 0, 0));
                actor.Activate();
                Func<int, SFXNodeInstance[]> live = node => instance.NodeInstances.Where(n => n != null && n.nodeIndex == node).ToArray();
                // Each update is 0.04 s, one frame at the effect's 25 fps, so the loop index is
                // the frame number.
                for (int frame = 0; frame < 10; frame++)
                {
                    actor.Update(0.04f, null);
                    SFXNodeInstance root = live(0).Single();
                    // The root moves 1 along y per frame until its five-frame control ends, then
                    // stays at y = 5.
                    Assert.Equal(new Vector3(0, Math.Min(frame + 1, 5), 0), root.localTranslate);
                    // The actor's translation of 10 on x is added to the root's local translation.
                    Assert.Equal(new Vector3(10, Math.Min(frame + 1, 5), 0), root.globalTransform.Translation);
                    // Two particles a frame, so 20 after ten frames, well under the 60 that
                    // particles reaching age 30 would cap it at.
                    Assert.Equal(2 * (frame + 1), ((ParticleSystem)root.psActor).ActiveCount);
                    // Two children from the root's fourth frame, each living four frames.
                    SFXNodeInstance[] children = live(1);
                    // Children appear at frame index 3 and are gone from index 7, so they are live
                    // for indices 3 to 6.
                    Assert.Equal(frame >= 3 && frame < 7 ? 2 : 0, children.Length);
                    foreach (SFXNodeInstance child in children)
                    {
                        // The child moves 2 along z per frame from its first frame: z = 2 at index
                        // 3 and z = 8 at index 6.
                        Assert.Equal(new Vector3(0, 0, 2 * (frame - 2)), child.localTranslate);
                        Assert.Equal(root.globalTransform.Translation + child.localTranslate, child.actor.GetGlobalTransform().Translation);
                    }
                }
                // Two children were spawned in all, so the callback ran twice.
                Assert.Equal(2, generated);
                context.ReleaseSfxActor("node-test", actor);
                // Releasing deactivates the actor and removes its root node instance.
                Assert.False(actor.IsActive);
                Assert.Empty(live(0));
                // The first create after a release hands back the pooled actor; the pool is then
                // empty, so the next create builds a new one.
                Assert.Same(actor, context.CreateSfxActor("node-test"));
                Assert.NotSame(actor, context.CreateSfxActor("node-test"));
            }
            finally
            {
                // The effect file is deleted even when an assertion fails.
                File.Delete(path);
            }
        }
    }
}
