/*
 * Holds the reusable buffers a scene fills per pass: VisibleSet2 owns a main, a reflection and an
 * underwater ViewSet2 plus a shadow-caster list, and each ViewSet2 keeps growable arrays of
 * per-primitive and per-light structs. Callers append to get a slot index, fill that slot in
 * place, and call Reset between uses; Reset zeroes counts and nulls references but keeps every
 * array allocated so later passes reuse it. SFXDataTable is a separate store of Vector3 values
 * keyed by int, addressed through handles that are positions in its parallel arrays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Engine.Base;
using com.talrerex.HurricaneXOL.Base;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// Per-primitive slot in a ViewSet2; as a struct it must be modified through its array element,
    /// not a copy, or the changes are lost.
    /// </summary>
    public struct OpaquePrimitiveSet2
    {
        public IPrimitiveHandle primitive;
        public int lightmapID;
        public Color[] ambientColors;
        /// <summary>
        /// Only the first lightCount entries are meaningful; Init sizes this array at 4 and nothing
        /// here grows it.
        /// </summary>
        public ILightHandle[] standardLights;
        public int lightCount;

        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            primitive = null;
            lightmapID = -1;
            ambientColors = null;

            // The array is created once in Init and kept by Reset, so Init belongs only to freshly
            // allocated slots.
            standardLights = new ILightHandle[4];
            lightCount = 0;
        }

        /// <summary>
        /// 重置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            primitive = null;
            lightmapID = -1;
            ambientColors = null;

            // Nulls only the used entries so the handles can be released while the array itself is
            // kept.
            for (int i = 0; i < lightCount; i++)
                standardLights[i] = null;
            lightCount = 0;
        }
    }

    public struct TranslucentPrimitiveSet2
    {
        public IPrimitiveHandle primitive;
        public int lightmapID;
        public Color[] ambientColors;
        /// <summary>
        /// Shares one array between the two counts; Reset clears the first standardLightCount +
        /// extendLightCount entries.
        /// </summary>
        public ILightHandle[] lights;
        public int standardLightCount;
        public int extendLightCount;

        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            primitive = null;
            lightmapID = -1;
            ambientColors = null;

            lights = new ILightHandle[8];
            standardLightCount = 0;
            extendLightCount = 0;
        }

        /// <summary>
        /// 重置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            primitive = null;
            lightmapID = -1;
            ambientColors = null;

            for (int i = 0; i < standardLightCount + extendLightCount; i++)
                lights[i] = null;
            standardLightCount = 0;
            extendLightCount = 0;
        }
    }

    /// <summary>
    /// Pairs one extended light with the opaque primitives it affects; the list grows on demand
    /// through AddPrimitive.
    /// </summary>
    public struct ExtendLightSet2
    {
        public ILightHandle light;
        public IPrimitiveHandle[] opaquePrimitives;
        public int primitiveCount;

        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            light = null;

            primitiveCount = 0;
            opaquePrimitives = new IPrimitiveHandle[4];
        }

        /// <summary>
        /// 重置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            light = null;

            for (int i = 0; i < primitiveCount; i++)
                opaquePrimitives[i] = null;
            primitiveCount = 0;
        }

        /// <summary>
        /// 添加图元
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPrimitive(IPrimitiveHandle p)
        {
            // Grows when full; the old contents are copied to the front so existing indices stay
            // valid.
            if (primitiveCount == opaquePrimitives.Length)
            {
                IPrimitiveHandle[] primitives = opaquePrimitives;

                // Doubles small arrays but adds at most 64: 4 becomes 8, 100 becomes 164.
                int newcount = Math.Min(opaquePrimitives.Length + opaquePrimitives.Length, opaquePrimitives.Length + 64);
                opaquePrimitives = new IPrimitiveHandle[newcount];
                primitives.CopyTo(opaquePrimitives, 0);
            }

            // Stores at the current count, then advances it.
            opaquePrimitives[primitiveCount++] = p;
        }
    }

    /// <summary>
    /// 场景的视图集
    /// </summary>
    public partial class ViewSet2
    {
        public bool useScreenRefraction;    // 是否需要屏幕折射
        public bool needScreenDepth;

        /// <summary>
        /// Slots past the count stay initialised from earlier passes and are reused by the Append
        /// methods.
        /// </summary>
        public OpaquePrimitiveSet2[] opaquePrimitives;
        public int opaquePrimitiveCount;
        public TranslucentPrimitiveSet2[] translucentPrimitives;
        public int translucentPrimitiveCount;

        public ExtendLightSet2[] extendLights;
        public int extendLightCount;

        /// <summary>
        /// 重置数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Resets only slots used in this pass; later slots were already reset or untouched
            // since Init.
            for (int i = 0; i < opaquePrimitiveCount; i++)
                opaquePrimitives[i].Reset();
            for (int i = 0; i < translucentPrimitiveCount; i++)
                translucentPrimitives[i].Reset();
            for (int i = 0; i < extendLightCount; i++)
                extendLights[i].Reset();

            // Counts are cleared after the loops because the loops read them as their bounds.
            opaquePrimitiveCount = 0;
            extendLightCount = 0;
            translucentPrimitiveCount = 0;

            useScreenRefraction = false;
            needScreenDepth = false;
        }

        /// <summary>
        /// 增加不透明图元
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AppendOpaquePrimitive()
        {
            // Returns the index of the next slot for the caller to fill; the slot has only the
            // Init or Reset state, so every field must be set by the caller.
            if (opaquePrimitiveCount == opaquePrimitives.Length)
            {
                OpaquePrimitiveSet2[] primitiveSets = opaquePrimitives;
                int newcount = Math.Min(opaquePrimitives.Length + opaquePrimitives.Length, opaquePrimitives.Length + 64);
                opaquePrimitives = new OpaquePrimitiveSet2[newcount];
                // Copying the struct elements carries over their array references, so the light
                // arrays of existing slots move to the new array.
                primitiveSets.CopyTo(opaquePrimitives, 0);

                // Only the newly added tail needs Init; copied slots already own their light
                // arrays.
                for (int i = primitiveSets.Length; i < opaquePrimitives.Length; i++)
                    opaquePrimitives[i].Init();
            }
            return opaquePrimitiveCount++;
        }

        /// <summary>
        /// 增加半透明图元
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AppendTranslucent()
        {
            if (translucentPrimitiveCount == translucentPrimitives.Length)
            {
                TranslucentPrimitiveSet2[] primitiveSets = translucentPrimitives;
                int newcount = Math.Min(translucentPrimitives.Length + translucentPrimitives.Length, translucentPrimitives.Length + 64);
                translucentPrimitives = new TranslucentPrimitiveSet2[newcount];
                primitiveSets.CopyTo(translucentPrimitives, 0);

                for (int i = primitiveSets.Length; i < translucentPrimitives.Length; i++)
                    translucentPrimitives[i].Init();
            }
            // Same growth and Init rule as AppendOpaquePrimitive, for translucent slots.
            return translucentPrimitiveCount++;
        }

        /// <summary>
        /// 增加扩展光源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AppendExtendLight()
        {
            if (extendLightCount == extendLights.Length)
            {
                ExtendLightSet2[] lightSets = extendLights;
                // Grows in steps of at most 8 rather than 64: 8 becomes 16, 20 becomes 28.
                int newcount = Math.Min(extendLights.Length + extendLights.Length, extendLights.Length + 8);
                extendLights = new ExtendLightSet2[newcount];
                lightSets.CopyTo(extendLights, 0);

                for (int i = lightSets.Length; i < extendLights.Length; i++)
                    extendLights[i].Init();
            }
            return extendLightCount++;
        }
    }


    /// <summary>
    /// 场景发给渲染器的可见集
    /// </summary>
    public class VisibleSet2
    {
        public bool fogEnable;
        public Vector4 fogColor;
        public float fogMinDist;
        public float fogMaxDist;
        public bool windEnable;
        public Vector4 windParams;
        public bool frozenEnable;
        public Vector4 frozenParams;
        public bool wetEnable;
        public Vector4 wetParams;

        public ILightHandle skyLight;
        public IPrimitiveHandle[] shadowCasters;
        public int shadowCasterCount;

        public IReflectPlaneHandle reflectPlane;
        /// <summary>
        /// Reflection and underwater sets are separate ViewSet2 instances, so each pass keeps its
        /// own counts and arrays.
        /// </summary>
        public ViewSet2 reflectSet;
        public ViewSet2 underwaterSet;
        public ViewSet2 viewSet;
        public AABB sceneBound;

        /// <summary>
        /// 构造
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VisibleSet2(int startShadowCaster, int startOpaquePrimitive, int startTranslucentPrimitive)
        {
            viewSet = new ViewSet2(startOpaquePrimitive, startTranslucentPrimitive);
            // The secondary sets start at half the main capacity with integer division, so 5
            // becomes 2; they grow on demand like the main set.
            reflectSet = new ViewSet2(startOpaquePrimitive / 2, startTranslucentPrimitive / 2);
            underwaterSet = new ViewSet2(startOpaquePrimitive / 2, startTranslucentPrimitive / 2);
            skyLight = null;
            shadowCasters = new IPrimitiveHandle[startShadowCaster];

            // Called here so all counts start at zero; it leaves the fog, wind, frozen, wet,
            // skyLight and sceneBound fields as they are, both now and on later calls.
            Reset();
        }

        /// <summary>
        /// 重置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Clears the plane and resets all three view sets, which keep their allocated arrays.
            reflectPlane = null;

            reflectSet.Reset();
            viewSet.Reset();
            underwaterSet.Reset();

            // Only the count is cleared; old caster references stay in the array until overwritten
            // by later appends.
            shadowCasterCount = 0;
        }

        /// <summary>
        /// 增加阴影投射者
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AppendShadowCaster(IPrimitiveHandle caster)
        {
            // Same growth rule as the other lists: doubled up to a 64-element step, old entries
            // copied first.
            if (shadowCasterCount == shadowCasters.Length)
            {
                IPrimitiveHandle[] casters = shadowCasters;
                int newcount = Math.Min(shadowCasters.Length + shadowCasters.Length, shadowCasters.Length + 64);
                shadowCasters = new IPrimitiveHandle[newcount];
                casters.CopyTo(shadowCasters, 0);
            }
            shadowCasters[shadowCasterCount++] = caster;
        }
    }


    /// <summary>
    /// 数据映射表
    /// </summary>
    /// <remarks>
    /// 1.用于存放由渲染器更新的数据
    /// 2.关卡脚本使用该类去访问数据
    /// </remarks>
    public class SFXDataTable
    {
        /// <summary>
        /// Number of registered entries; datas and datakeys are parallel arrays and a handle is the
        /// shared index into both.
        /// </summary>
        int dataCount;
        Vector3[] datas;
        int[] datakeys;

        /// <summary>
        /// 构造
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SFXDataTable()
        {
            datas = new Vector3[8];
            datakeys = new int[8];
        }

        /// <summary>
        /// 注册数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterData(string name, ref Vector3 defaultValue)
        {
            // Name registration stores the hash of the name as the key, so lookups by that name
            // must pass the same hash to GetDataHandleByID.
            int key = Engine.Base.Utility.GetStringHash(name);
            AddData(key, ref defaultValue);
        }

        /// <summary>
        /// 注册数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterData(int dataID, ref Vector3 defaultValue)
        {
            // No duplicate check: registering the same ID twice adds a second entry that lookups
            // never reach.
            AddData(dataID, ref defaultValue);
        }

        /// <summary>
        /// 通过ID获得数据柄
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetDataHandleByID(int dataID)
        {
            // 找到指定的数据
            for (int i = 0; i < dataCount; i++)
            {
                // Linear search that returns the first match, so the earliest registration of a
                // key wins.
                if (datakeys[i] == dataID)
                    return i;
            }
            // -1 means no entry; SetData throws on it and GetData returns false.
            return -1;
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(int handle, ref Vector3 v)
        {
            // Only negative handles are rejected here; the value is written straight into the
            // slot.
            if (handle < 0)
                throw new Exception("Can't found data!");
            datas[handle] = v;
        }

        /// <summary>
        /// 使用数据柄获得数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetData(int handle, ref Vector3 outResult)
        {
            // Out-of-range handles return false and leave outResult unchanged, so the caller's
            // default stays in place.
            if (handle < 0 || handle >= dataCount)
                return false;

            outResult = datas[handle];
            return true;
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddData(int key, ref Vector3 data)
        {
            // Grows both arrays together by 8 entries, so 8 becomes 16, keeping keys and values
            // index-aligned and existing handles valid.
            if (dataCount >= datas.Length)
            {
                Vector3[] ds = new Vector3[datas.Length + 8];
                int[] dk = new int[datas.Length + 8];
                datakeys.CopyTo(dk, 0);
                datas.CopyTo(ds, 0);

                datas = ds;
                datakeys = dk;
            }

            // The new entry's handle equals the previous dataCount, since entries are appended and
            // never removed.
            datakeys[dataCount] = key;
            datas[dataCount] = data;
            dataCount++;
        }
    }

}
