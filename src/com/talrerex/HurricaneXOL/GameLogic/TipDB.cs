/*
 * Serializable data describing an animated tip, and the per-frame logic that drives it. A Prop
 * names a resource, its layer and group, a starting TipState, and start and end Controls. Each
 * Control holds a timeline of Nodes. Control.Update clips the elapsed time to its own duration and
 * to each node's active window, then hands that slice to Node.Update. Node.Update changes one
 * shared TipState: alpha, position and size grow by per-second speeds, while the alphaAdd and
 * positionAdd offsets and the flash visibility are recomputed from the absolute life time.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    [Serializable]
    public class TipDB
    {
        [Serializable]
        public class Prop
        {
            public string resourceName;
            public int layer = 0;
            public int group = 0;
            public int specialID = 0;
            public TipState startState;
            public Control startControl;
            public Control endControl;
        }

        [Serializable]
        public class Control
        {
            [Serializable]
            public class Node
            {
                [Serializable]
                public class Alpha
                {
                    public float speed;
                }
                [Serializable]
                public class AlphaShake
                {
                    public float circlePerSec;
                    public float radius;
                }
                [Serializable]
                public class Position
                {
                    public Vector2 speed;
                }
                [Serializable]
                public class Size
                {
                    public Vector2 speed;
                }
                [Serializable]
                public class Rotate
                {
                    public float speed;
                }
                [Serializable]
                public class Circle
                {
                    public float circlePerSec = 1f;
                    public float radius = 5f;
                    public float paraX = 1f;
                    public float paraY = 1f;
                    public float radiusAttenuation = 0f;
                }
                [Serializable]
                public class Flash
                {
                    public int interval;
                    public int showDuration;
                }
                [Serializable]
                public class SinStyle
                {
                }
                [Serializable]
                public class CosStyle
                {
                }

                public int startTime = 0;
                /// <summary>
                /// Control.Update skips any node with a negative duration, so a node left at -1
                /// never runs.
                /// </summary>
                public int duration = -1;
                public Alpha alpha;
                public AlphaShake alphaShake;
                public Position position;
                public Size size;
                public Rotate rotate;
                public Circle circle;
                public Flash flash;

                /// <summary>
                /// timePassed is the part of the current step, in milliseconds, that falls inside
                /// this node's window. lifeTime is the absolute life time at the end of the step.
                /// Speed effects accumulate, but alphaShake and circle overwrite their offsets from
                /// lifeTime on each call.
                /// </summary>
                public void Update(int timePassed, int lifeTime, ref TipState curState)
                {
                    float sec = timePassed / 1000.0f;
                    float lifeSec = lifeTime / 1000.0f;

                    if (alpha != null)
                    {
                        // For example, a speed of -0.5 over a 200 ms slice lowers alpha by 0.1.
                        curState.alpha += alpha.speed * sec;
                    }
                    if (alphaShake != null)
                    {
                        // This is a cosine wobble with amplitude radius that completes
                        // circlePerSec full cycles per second of life time.
                        curState.alphaAdd = alphaShake.radius *
                            FastFunctions.Instance.FastCos(alphaShake.circlePerSec * MathHelper.TwoPi * lifeSec);
                    }
                    if (position != null)
                    {
                        curState.position += position.speed * sec;
                    }
                    if (size != null)
                    {
                        curState.size += size.speed * sec;
                    }
                    if (circle != null)
                    {
                        // The radius shrinks linearly with life time. With radius 5 and
                        // attenuation 0.5, lifeSec 1 gives 2.5, and from 2 s onward temp <= 0, so
                        // the offset is zeroed.
                        float temp = circle.radius * (1 - circle.radiusAttenuation * lifeSec);
                        if (temp <= 0)
                        {
                            curState.positionAdd = Vector2.Zero;
                        }
                        else
                        {
                            // paraX and paraY scale the two axes separately, so unequal values
                            // trace an ellipse instead of a circle.
                            curState.positionAdd.X = circle.paraX *temp *
                                FastFunctions.Instance.FastCos(circle.circlePerSec * MathHelper.TwoPi * lifeSec);
                            curState.positionAdd.Y = circle.paraY *temp *
                                FastFunctions.Instance.FastSin(circle.circlePerSec * MathHelper.TwoPi * lifeSec);
                        }
                    }
                    if (flash != null)
                    {
                        // With interval 500 and showDuration 200, lifeTime 1300 gives 300, which
                        // is not below 200, so the tip is hidden.
                        if (lifeTime % flash.interval < flash.showDuration)
                        {
                            curState.flashHide = false;
                            return;
                        }
                        else
                        {
                            curState.flashHide = true;
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// -1 means the control has no end, so Update keeps returning true.
            /// </summary>
            public int duration = -1;
            public Node[] nodes;

            /// <summary>
            /// lastLifeTime is the life time before this step. Update returns false once that has
            /// reached duration. Otherwise it trims the step to end at duration: with duration
            /// 1000, lastLifeTime 950 and timePassed 100, only 50 ms is applied.
            /// </summary>
            public bool Update(int lastLifeTime, int timePassed, ref TipState curState)
            {
                if (duration != -1)
                {
                    if (lastLifeTime >= duration)
                    {
                        return false;
                    }
                    else
                    {
                        if (lastLifeTime + timePassed > duration)
                        {
                            timePassed = duration - lastLifeTime;
                        }
                    }
                }

                // With no nodes, the method returns before the offsets are reset, so any earlier
                // offsets stay as they are.
                if (nodes == null) return true;

                // The offsets are cleared on every step so they fall back to zero when no offset
                // node is active. When several nodes are active, the later node's assigned offset
                // wins.
                curState.alphaAdd = 0;
                curState.positionAdd = Vector2.Zero;
                for (int i = 0; i < nodes.Length; i++)
                {
                    // A node is considered only if this step reaches its start time.
                    if (lastLifeTime + timePassed >= nodes[i].startTime && nodes[i].duration >= 0)
                    {
                        if (lastLifeTime < nodes[i].startTime + nodes[i].duration)
                        {
                            // This step crosses the node's end, so only the time up to that end is
                            // applied.
                            if (lastLifeTime + timePassed >= nodes[i].startTime + nodes[i].duration)
                            {
                                if (lastLifeTime <= nodes[i].startTime)
                                {
                                    // The node's whole window lies inside this step, so the node
                                    // gets its full duration.
                                    nodes[i].Update(nodes[i].duration, lastLifeTime + timePassed, ref curState);
                                }
                                else
                                {
                                    // The node was already running, so it gets the time from
                                    // lastLifeTime to its end. With start 100, duration 300,
                                    // lastLifeTime 350 and step 100, that is 50 ms.
                                    nodes[i].Update(nodes[i].startTime +
                                        nodes[i].duration - lastLifeTime, lastLifeTime + timePassed, ref curState);
                                }
                            }
                            else
                            {
                                // The step ends inside the window, so the node gets the whole
                                // step.
                                nodes[i].Update(timePassed, lastLifeTime + timePassed, ref curState);
                            }
                        }
                    }

                }
                return true;

            }
        }

        [Serializable]
        public class TipState
        {
            public Vector2 size;
            public Vector2 position;
            public Vector2 positionAdd;
            public float alpha;
            public float alphaAdd;
            public bool flashHide;

            public TipState()
            {
                Clear();
            }

            public void CopyFrom(TipState copyState)
            {
                size = copyState.size;
                position = copyState.position;
                positionAdd = copyState.positionAdd;
                alpha = copyState.alpha;
                flashHide = copyState.flashHide;
            }

            /// <summary>
            /// These are the neutral defaults: unit size, zero position and offsets, full alpha,
            /// and visible.
            /// </summary>
            public void Clear()
            {
                size = Vector2.One;
                position = Vector2.Zero;
                positionAdd = Vector2.Zero;
                alpha = 1.0f;
                alphaAdd = 0;
                flashHide = false;
            }
        }
    }
}
