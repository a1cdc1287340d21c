/*
 * Sizes the view set's opaque and translucent primitive lists from the requested start counts,
 * fixes the extended lights at four slots, and initialises every slot.
 */
using System;

namespace Engine.Scene
{
    public partial class ViewSet2
    {
        /// <summary>
        /// Allocates each list (at least one slot; four extended lights) and initialises every slot.
        /// </summary>
        public ViewSet2(int startOpaquePrimitive, int startTranslucentPrimitive)
        {
            // Math.Max turns a zero or negative start count into one slot: a start of 0 or -3
            // gives length 1, while 16 stays 16.
            this.opaquePrimitives = new OpaquePrimitiveSet2[Math.Max(1, startOpaquePrimitive)];
            this.translucentPrimitives = new TranslucentPrimitiveSet2[Math.Max(1, startTranslucentPrimitive)];
            this.extendLights = new ExtendLightSet2[4];
            for (int i = 0; i < this.opaquePrimitives.Length; i++)
                this.opaquePrimitives[i].Init();
            for (int i = 0; i < this.translucentPrimitives.Length; i++)
                this.translucentPrimitives[i].Init();
            for (int i = 0; i < this.extendLights.Length; i++)
                this.extendLights[i].Init();
        }
    }
}
