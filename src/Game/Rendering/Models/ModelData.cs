/*
 * Writes and reads a scale value and a list of vertex records to and from a binary stream. Each
 * record carries a position, size, colour and an int whose bit fields the record's helper methods
 * extract. Serialize always emits the newest layout. Deserialize takes a format number b and
 * accepts older layouts too, such as a split packed field, an int flag value or a grey scalar
 * colour. Each direction is skipped entirely when its feature switch says so.
 */
using Game.Rendering.Models;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using com.talrerex.HurricaneXOL.Engine;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Game.Rendering.Models
{
    internal class ModelData
    {
        /// <summary>
        /// Per-vertex record. Its field order is the order in which both methods below write and
        /// read it.
        /// </summary>
        public class VertexRecord
        {
            public int Index;
            public Vector3 Position;
            public float Size;
            public int PackedBits;
            public float Weight;
            public byte Flags;
            public Vector4 Color;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetLowBits()
            {
                // Example: PackedBits 74565 gives 74565 & 65535 = 9029.
                return PackedBits & 65535;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetMidBits()
            {
                // Dividing by 65536 acts as a shift by 16 for non-negative values; for example,
                // 74565 gives 1, and 1 & 4095 = 1.
                return (int)((PackedBits/65536) & 4095);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool HasHighFlag()
            {
                // Integer division truncates toward zero, so this is true for values of at least
                // 268435456 or at most -268435456, and false for everything between.
                return (int)(PackedBits / 268435456) != 0;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Serialize(BinaryWriter a)
        {
            // When this switch is on, nothing is written at all, not even Scale.
            if (FeatureSwitches.FeatureFlags.IsEnabled(2440)) return;
            // Scale comes first; Deserialize reads it back only when b is 2 or more.
            a.Write(Scale);
            if (Vertices == null)
            {
                // A null list is written as count 0, and reading a count of 0 leaves Vertices as
                // it was.
                a.Write((int)(0));
            }
            else
            {
                a.Write((int)(Vertices.Count));
                // Each record takes 45 bytes: an int index, three position floats, size, the int
                // PackedBits, weight, one flag byte and four colour floats. This matches what
                // Deserialize reads when b is 10 or more.
                for (int i = 0; i < Vertices.Count; i++)
                {
                    a.Write((int)(Vertices[i].Index));
                    a.Write((float)(Vertices[i].Position.X));
                    a.Write((float)(Vertices[i].Position.Y));
                    a.Write((float)(Vertices[i].Position.Z));
                    a.Write((float)(Vertices[i].Size));
                    a.Write((int)(Vertices[i].PackedBits));
                    a.Write((float)(Vertices[i].Weight));
                    a.Write((byte)(Vertices[i].Flags));
                    a.Write((float)(Vertices[i].Color.X));
                    a.Write((float)(Vertices[i].Color.Y));
                    a.Write((float)(Vertices[i].Color.Z));
                    a.Write((float)(Vertices[i].Color.W));
                }
            }
        }
        public List<VertexRecord> Vertices;
        public static readonly int Version;
        public float Scale;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Deserialize(BinaryReader a, int b)
        {
            // When this switch is off, the method consumes nothing from the reader and leaves
            // every field unchanged.
            if (FeatureSwitches.FeatureFlags.IsEnabled(2444))
            {
                if (2 <= b)
                {
                    Scale = a.ReadSingle();
                }
                int n2 = a.ReadInt32();
                // A zero or negative count reads no records and keeps the existing Vertices list.
                if (0 < n2)
                {
                    Vertices = new List<VertexRecord>((int)(n2));
                    for (int i = 0; i < n2; i++)
                    {
                        VertexRecord so = new VertexRecord();
                        so.Index = a.ReadInt32();
                        so.Position.X = a.ReadSingle();
                        so.Position.Y = a.ReadSingle();
                        so.Position.Z = a.ReadSingle();
                        so.Size = a.ReadSingle();
                        if (3 <= b)
                        {
                            so.PackedBits = a.ReadInt32();
                        }
                        else
                        {
                            // C# evaluates the operands left to right, so the first int is the low
                            // part and the second is shifted up 16 bits. For example, 5 then 3
                            // gives 5 + 196608 = 196613, from which GetLowBits returns 5 and
                            // GetMidBits returns 3.
                            so.PackedBits = a.ReadInt32() + a.ReadInt32() * 65536;
                        }
                        so.Weight = a.ReadSingle();
                        if (10 <= b)
                        {
                            so.Flags = (byte)(a.ReadByte());
                        }
                        else
                        {
                            int v53 = a.ReadInt32();
                            // Convert.ToByte throws OverflowException for values outside 0 to 255,
                            // which ends the read partway through.
                            so.Flags = Convert.ToByte(v53);
                        }
                        if (10 <= b)
                        {
                            float v54 = a.ReadSingle();
                            float v55 = a.ReadSingle();
                            float v56 = a.ReadSingle();
                            float v57 = a.ReadSingle();
                            so.Color = new Vector4(v54, v55, v56, v57);
                        }
                        else
                        {
                            float v58 = a.ReadSingle();
                            // The one stored value is copied into red, green and blue with alpha
                            // 1; for example, 0.5 becomes (0.5, 0.5, 0.5, 1).
                            so.Color = new Vector4(v58, v58, v58, 1.0F);
                        }
                        Vertices.Add(so);
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] static ModelData()
        {
            // Serialize writes no version number itself; it always writes the layout that
            // Deserialize reads when b is 10 or more.
            Version = 11;
        }

    }
}
