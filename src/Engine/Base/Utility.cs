using System;
using System.Globalization;
using System.Xml;
using Microsoft.Xna.Framework;

namespace Engine.Base
{
    /// <summary>
    /// Parsing of content strings and XML attributes (invariant culture), and the shared string hash.
    /// </summary>
    public static class Utility
    {
        private static readonly char[] GroupSeparator = { '@' };
        private static readonly char[] ListSeparator = { ',' };
        private static readonly char[] VectorSeparators = { ' ', ',', '\t' };
        private static int lastUniqueID;

        /// <summary>
        /// Splits "@name@parameters" on '@', or on ',' when there is no '@'; pieces are trimmed and
        /// empty ones dropped.
        /// </summary>
        public static bool SplitStringGroup(string text, out string[] groups)
        {
            groups = null;
            if (string.IsNullOrEmpty(text))
                return false;
            char[] separator = text.IndexOf('@') >= 0 ? GroupSeparator : ListSeparator;
            groups = text.Split(separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return groups.Length > 0;
        }

        public static Vector2 GetVector2FromString(string text)
        {
            float[] values = GetFloats(text, 2);
            return new Vector2(values[0], values[1]);
        }

        public static Vector3 GetVector3FromString(string text)
        {
            float[] values = GetFloats(text, 3);
            return new Vector3(values[0], values[1], values[2]);
        }

        public static Vector4 GetVector4FromString(string text)
        {
            float[] values = GetFloats(text, 4);
            return new Vector4(values[0], values[1], values[2], values[3]);
        }

        /// <summary>
        /// djb2 (seed 5381, hash * 33 + character, unchecked), the same hash as Display.GetStringHash.
        /// </summary>
        public static int GetStringHash(string text)
        {
            int hash = 5381;
            foreach (char c in text)
            {
                hash = ((hash << 5) + hash) + c;
            }
            return hash;
        }

        /// <summary>
        /// A process-wide id, new on every call (thread-safe); meshes, vertex layouts and materials
        /// take theirs from it.
        /// </summary>
        public static int NewUniqueID()
        {
            return System.Threading.Interlocked.Increment(ref lastUniqueID);
        }

        public static int GetIntAttribute(XmlNode node, string name, int defaultValue)
        {
            int value;
            string text = GetStringAttribute(node, name);
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float GetFloatAttribute(XmlNode node, string name, float defaultValue)
        {
            float value;
            string text = GetStringAttribute(node, name);
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static bool GetBoolAttribute(XmlNode node, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetStringAttribute(node, name), out value) ? value : defaultValue;
        }

        /// <summary>
        /// An absent attribute gives "", which callers test for.
        /// </summary>
        public static string GetStringAttribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
            return attribute == null ? "" : attribute.Value;
        }

        /// <summary>
        /// "r,g,b[,a]" in 0-255; found tells whether the attribute was present and parsed.
        /// </summary>
        public static Color GetColorAttribute(XmlNode node, string name, out bool found)
        {
            string text = GetStringAttribute(node, name);
            string[] parts = text.Split(VectorSeparators, StringSplitOptions.RemoveEmptyEntries);
            int[] channels = { 0, 0, 0, 255 };
            found = parts.Length >= 3 && parts.Length <= 4;
            for (int i = 0; found && i < parts.Length; i++)
            {
                found = int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out channels[i]);
            }
            return found ? new Color(channels[0], channels[1], channels[2], channels[3]) : Color.White;
        }

        public static Vector4 GetVector4Attribute(XmlNode node, string name)
        {
            return GetVector4FromString(GetStringAttribute(node, name));
        }

        /// <summary>
        /// Components separated by spaces and/or commas; missing ones are 0.
        /// </summary>
        private static float[] GetFloats(string text, int count)
        {
            float[] values = new float[count];
            string[] parts = (text ?? "").Split(VectorSeparators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < count && i < parts.Length; i++)
            {
                values[i] = float.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            return values;
        }
    }
}
