/*
 * Plain data holder pairing an integer order with a list of float samples.
 */
using Game.Curves;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Game.Curves
{
    internal class Curve
    {
        public int Order;
        public List<float> Samples;
    }
}
