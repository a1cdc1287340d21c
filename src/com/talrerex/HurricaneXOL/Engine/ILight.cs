/*
 * Defines the light categories, a light contract, and an actor contract that carries a light.
 */
using System;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Base;


namespace com.talrerex.HurricaneXOL.Engine
{
    public enum LightCategory
    {
        Directional,
        Point,
        Spot,
        Environment
    }

    /// <summary>
    /// A light reports its category and bounding Sphere and whether it affects a Sphere or an AABB,
    /// passed by value or by ref. It writes its vector, its color and its near and far range into
    /// ref arguments and returns its code as a ulong.
    /// </summary>
    public interface ILight
    {
        void Update(float deltaTime);
        LightCategory GetCategory();
        int GetDetailedTypeHandle();
        bool GetSphere(out Sphere sphere);
        bool IsAffact(Sphere sphere);
        bool IsAffact(AABB aabb);
        bool IsAffact(ref Sphere sphere);
        bool IsAffact(ref AABB aabb);
        void SetTransform(Matrix transform);
        Matrix GetTransform();
        bool EnableShadow { get; set; }
        void SetColor(ref Vector3 color);
        void GetLightVector(ref Vector4 vec);
        void GetLightColor(ref Vector4 color);
        void GetLightRange(ref float nearRange, ref float farRange);
        ulong GetLightCode();
    }

    /// <summary>
    /// Exposes the light both as a method and as a property, and stores uint lit-group flags
    /// together with an exclude switch that are set in one call.
    /// </summary>
    public interface ILightActor : IActor
    {
        ILight GetLight();
        bool IsVisible();

        uint GetLitGroupFlags();
        bool IsExcludeGroups();
        void SetLitGroupFlags(uint flags, bool exclude);

        ILight Light { get; }
    }
}
