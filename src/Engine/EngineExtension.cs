/*
 * Extension methods that let callers use ILight and ISFXSystemInstance as if they had members of
 * their Ex interfaces. Each method casts with `as` and forwards the call. A struct with explicit
 * layout overlays byte, int and float array fields at the same offset.
 */
using com.talrerex.HurricaneXOL.Engine;
using Engine.Device;
using Engine.Scene;
using Engine.Scene.Light;
using Engine.Scene.SpecialEffect;
using System.Runtime.InteropServices;

namespace Engine
{
    public static class EngineExtesion
    {
        /// <summary>
        /// Forwards to the ISFXSystemInstanceEx implementation behind the instance.
        /// </summary>
        public static void SetRPC(this ISFXSystemInstance ext, int nodeIndex, SFXNodeInstanceRPC rpc)
        {
            ISFXSystemInstanceEx exTarget = ext as ISFXSystemInstanceEx;
            exTarget.SetRPC(nodeIndex, rpc);
        }
        public static void SetTransformRPC(this ISFXSystemInstance ext, int nodeIndex, SFXNodeInstanceRPC rpc)
        {
            ISFXSystemInstanceEx exTarget = ext as ISFXSystemInstanceEx;
            exTarget.SetTransformRPC(nodeIndex, rpc);
        }
        /// <summary>
        /// Forwards the device-manager upload to the ILightEx implementation behind the light.
        /// </summary>
        public static void UploadParameters(this ILight light, DeviceManager devMgr)
        {
            ILightEx exTarget = light as ILightEx;
            exTarget.UploadParameters(devMgr);
        }
    }

    //-----------------------------------------
    // PackHelper
    //-----------------------------------------
    [StructLayout(LayoutKind.Explicit)]
    public struct PackHelper
    {
        /// <summary>
        /// All three fields start at offset 0 and share one storage slot. Marshalled, that is 16
        /// bytes, 4 ints or 4 floats.
        /// </summary>
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 4)]
        public byte[] buf;
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] IntVals;
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] FloatVals;

        /// <summary>
        /// Allocates the 16-byte buffer. Because the fields overlap, this assignment is also what
        /// IntVals and FloatVals read.
        /// </summary>
        public void Init()
        {
            buf = new byte[4 * 4];
        }
    }
};
