using System;
using Microsoft.Xna.Framework;
using Engine.Base;
using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Shared game helpers: angles and speeds in radians and seconds, random numbers, and loading
    /// the XML data tables through FileSystem.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The messages reported when a data table fails to load.
        /// </summary>
        public enum MsgID
        {
            LoadSumRoleTable,
            LoadUITipMessage,
        }

        public static T LoadGeneric<T>(PackingOptions option, string path, MsgID message) where T : class
        {
            return LoadGeneric<T>(option, path, message.ToString());
        }

        /// <summary>
        /// Reads the table as XML; on failure the message is logged and shown, and null returned.
        /// </summary>
        public static T LoadGeneric<T>(PackingOptions option, string path, string message) where T : class
        {
            T result = FileSystem.Instance.Deserialize<T>(option, path);
            if (result == null)
            {
                Log.Instance.Error(Log.Category.IO, "{0}: {1}", path, message);
                System.Windows.Forms.MessageBox.Show(message);
            }
            return result;
        }

        public static float Frand(float max)
        {
            return FastFunctions.Instance.FastRand() * max;
        }

        public static float Frand(float min, float max)
        {
            return min + FastFunctions.Instance.FastRand() * (max - min);
        }

        public static float GetDistance(float x, float y)
        {
            return (float)Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// True when (x, y) lies strictly within range of the origin.
        /// </summary>
        public static bool DistanceIn(float range, float x, float y)
        {
            return x * x + y * y < range * range;
        }

        /// <summary>
        /// The base value scaled by factor once per player beyond the first.
        /// </summary>
        public static float PowerInt(int value, float factor, int players)
        {
            return value * (float)Math.Pow(factor, Math.Max(0, players - 1));
        }

        /// <summary>
        /// The angle wrapped into (-pi, pi]: positive turns left, negative right.
        /// </summary>
        public static float NormalizeAngleLR(float angle)
        {
            angle = (float)Math.IEEERemainder(angle, MathHelper.TwoPi);
            return angle <= -MathHelper.Pi ? angle + MathHelper.TwoPi : angle;
        }

        /// <summary>
        /// The unsigned difference between two headings, 0 to pi.
        /// </summary>
        public static float AngleDiff(float angle0, float angle1)
        {
            return Math.Abs(NormalizeAngleLR(angle1 - angle0));
        }

        public static float AngleDiffToDegree(float angle0, float angle1)
        {
            return MathHelper.ToDegrees(AngleDiff(angle0, angle1));
        }

        /// <summary>
        /// Turns angle toward target by at most turnRate radians per second over ms milliseconds.
        /// </summary>
        public static void TurnTo(ref float angle, float target, float turnRate, int ms)
        {
            float diff = NormalizeAngleLR(target - angle);
            float step = turnRate * ms * 0.001f;
            angle = Math.Abs(diff) <= step ? target : angle + Math.Sign(diff) * step;
        }

        public static void GetSpeed(ref Vector3 speed, float directXY, float speedZ, float speedXY)
        {
            GetSpeed(ref speed, directXY, speedZ, speedXY, true, true);
        }

        /// <summary>
        /// Sets the planar speed along directXY and/or the vertical speed.
        /// </summary>
        public static void GetSpeed(ref Vector3 speed, float directXY, float speedZ, float speedXY, bool setXY, bool setZ)
        {
            if (setXY)
            {
                speed.X = speedXY * FastFunctions.Instance.FastCos(directXY);
                speed.Y = speedXY * FastFunctions.Instance.FastSin(directXY);
            }
            if (setZ)
            {
                speed.Z = speedZ;
            }
        }

        /// <summary>
        /// One step of motion under a constant force: delta gets the distance moved, speed is
        /// advanced, then slowed by the friction rate per second.
        /// </summary>
        public static void UpdatePos(ref Vector3 delta, ref Vector3 speed, ref Vector3 force, float friction, float seconds)
        {
            delta = speed * seconds + force * (0.5f * seconds * seconds);
            speed += force * seconds;
            speed *= Math.Max(0f, 1f - friction * seconds);
        }

        public static void SwitchBool(ref bool value)
        {
            value = !value;
        }
    }
}
