/*
 * Holds four integer corner values and a triangle flag, which is exposed both as a public field
 * and as a read-only property.
 */
using System;

namespace com.talrerex.HurricaneXOL.Protocols
{
    [Serializable]
    public class FreeCameraRegion
    {
        public int Cornor00 { get; set; }
        public int Cornor01 { get; set; }
        public int Cornor10 { get; set; }
        public int Cornor11 { get; set; }
        public bool IsTriangle;
        /// <summary>
        /// Only the IsTriangle field carries the flag in XML output; this read-only copy is
        /// ignored.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsATriangle { get { return IsTriangle; } }
    }
}
