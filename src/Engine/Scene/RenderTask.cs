/*
 * Builds a 64-bit sort key for each render task so that tasks can be ordered for drawing and
 * grouped into batches. Init packs the sort layer, render type, material ID, shader version and
 * pass type into longKey. CompareTo then orders tasks by that key, breaking ties with the caller's
 * userLongKey, except that layer-8 keys are sorted by distance.
 */
using System;

using Engine.Scene;
using Engine.Base;


namespace Engine.Scene
{
    public abstract class RenderTask
        : IComparable<RenderTask>
    {

        public enum RenderType
        {
            StaticMesh = 0,
            SkinMesh = 1,
            LightShaft = 2,
            Billboard = 3,
            BillboardSimple = 4,
            ParticlePoolStandard = 5,
            ParticlePoolSimple = 6

        }





        public class RenderKey :
            IComparable<RenderKey>
        {
            public Material2.ContextType contextType;
            public Material2.ContextBase context;

            public Material2 mtl;
            public RenderType type;
            public float dist;
            public int renderPassType;
            public UInt64 longKey;
            public UInt64 userLongKey;


            /// <summary>
            /// Only the material reference is dropped; the other fields keep their values until the
            /// next Init.
            /// </summary>
            public void Clear()
            {
                mtl = null;
            }

            /// <summary>
            /// Two keys batch together only when both keys match; dist and mtl are not compared.
            /// </summary>
            public bool IsSameBatch(RenderKey other)
            {
                return longKey == other.longKey && userLongKey == other.userLongKey;
            }

            public int CompareTo(RenderKey other)
            {
                //distance sorting
                if ((longKey & 0xf000000000000000) == 0x8000000000000000 && (other.longKey & 0xf000000000000000) == 0x8000000000000000 && dist != other.dist)
                {
                    return (dist < other.dist) ? 1 : -1;
                }

                //general longkey compare
                return (longKey == other.longKey) ? userLongKey.CompareTo(other.userLongKey) : longKey.CompareTo(other.longKey);
            }
        }



        private RenderKey key_ = new RenderKey();
        public RenderKey Key
        {
            get { return key_; }
        }




        protected void Init(Material2 mtl, float dist, int sortLayer, int renderPassType, RenderType type, UInt64 userLongKey, Material2.ContextType contextType, Material2.ContextBase context)
        {




            // A translucent material left on layer 0 is moved to layer 8, the layer that CompareTo
            // sorts by distance.
            sortLayer = mtl == null ? sortLayer : mtl.IsTranslucent ? (sortLayer == 0 ? 8 : sortLayer) : sortLayer;
            int shader_version = (context == null) ? 0 : context.tempID;


            key_.context = context;
            key_.contextType = contextType;
            key_.mtl = mtl;
            key_.dist = dist;
            key_.renderPassType = renderPassType;
            key_.type = type;

            // The layer goes in the top four bits, the type in the next four bits, the material ID
            // from bit 20 upward, the version from bit 4 and the pass in the low bits. For
            // example, layer 8, type 0, no material, version 0 and pass 1 give 0x8000000000000001.
            key_.longKey = (UInt64)((long)sortLayer * 0x1000000000000000 + (long)type * 0x0010000000000000 + (mtl == null ? 0 : (long)mtl.GetUniqueID() * 0x100000)) + (UInt64)shader_version * 16 + (UInt64)renderPassType;
            key_.userLongKey = userLongKey;
        }


        public int CompareTo(RenderTask other)
        {
            int ret = key_.CompareTo(other.Key);

            return ret;
        }



    }
}
