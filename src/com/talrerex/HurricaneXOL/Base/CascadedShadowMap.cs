/*
 * Builds cascaded shadow map splits by dividing the view depth range into consecutive slices and
 * producing a light shadow matrix for each slice. calculateSplitPoints or setSplitPoints must run
 * before getShadowMatrix, because getShadowMatrix reads the stored split array. For each slice,
 * getShadowMatrix temporarily swaps the view state's inverse view-projection for the slice's own,
 * then calls the inherited scene-bound update and the light's shadow-matrix update. The split
 * point and adjust-factor arrays are shared state between these calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using com.talrerex.HurricaneXOL.Engine;
using System.Runtime.CompilerServices;

namespace com.talrerex.HurricaneXOL.Base
{
    public class CascadedShadowMap : LisPSM {
        private float lastNearDist, lastFarDist, lastLambda;
        private int numSplits;
        private float[] splitPoints, optimalAdjustFactors;

        private float splitPadding;

        private int currentSplit;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void calculateSplitPoints( int splitCount, float nearDist, float farDist, float lambda ) {
            // When this feature flag is off, the method returns without changing any state.
            if (FeatureSwitches.FeatureFlags.IsEnabled(4704)) {
                if (lastNearDist == nearDist && lastFarDist == farDist && numSplits == splitCount && lastLambda == lambda) return;

                lastNearDist = nearDist;
                lastFarDist = farDist;
                lastLambda = lambda;

                // The cache above compares near, far, split count and lambda, so a call that
                // changes any of them recomputes the splits.
                if (splitCount < 1)
                    throw new System.Exception(FeatureSwitches.FeatureFlags.DecodeString(146396));

                // The array holds splitCount+1 boundaries. Slice i spans splitPoints[i] to
                // splitPoints[i+1].
                splitPoints = new float[splitCount + 1];
                optimalAdjustFactors = new float[splitCount];

                numSplits = splitCount;

                splitPoints[0] = nearDist;	// split from near
                for (int i = 1; i < numSplits; i++) {
                    // Example with near=1, far=100, two splits and lambda=0.5: ratio 0.5 gives
                    // 0.5*10 + 0.5*50.5 = 30.25, so the points are [1, 30.25, 100].
                    float ratio = (float)i / (float)numSplits;

                    // blends two formula between log and linear
                    float val = System.Convert.ToSingle(lambda * nearDist * System.Math.Pow(farDist / nearDist, ratio)) +
                        (1f - lambda) * (nearDist + ratio * (farDist - nearDist));

                    splitPoints[i] = val;
                }
                splitPoints[splitCount] = farDist;	// split to far
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setSplitPoints( float[] newSplitPoints ) {
            // Needs at least three values
            if ( newSplitPoints.Length < 3 )
                throw new System.Exception(FeatureSwitches.FeatureFlags.DecodeString(146466));

            // The caller's array is kept by reference, not copied. Adjust factors reset to zero,
            // and the cached near/far distances are cleared so the next calculation recomputes.
            lastNearDist = -1.0f;
            // One fewer slice than boundaries, so three values give two slices.
            numSplits = newSplitPoints.Length - 1;
            splitPoints = newSplitPoints;
            optimalAdjustFactors = new float[numSplits];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setOptimalAdjustFactor( int splitIndex, float factor ) {
            // Only the upper bound is checked here. A negative index fails in the array's own
            // bounds check.
            if (splitIndex >= optimalAdjustFactors.Length)
                throw new System.Exception(FeatureSwitches.FeatureFlags.DecodeString(146618));

            optimalAdjustFactors[splitIndex] = factor;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float getOptimalAdjustFactor() {
            // currentSplit is set by getShadowMatrix, so this returns the factor for the slice
            // most recently processed.
            return optimalAdjustFactors[currentSplit];
        }

        public int SplitCount {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return numSplits; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { numSplits = value; }
        }
        public float[] SplitPoints {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return splitPoints; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { splitPoints = value; }
        }
        public float SplitPadding {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return splitPadding; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { splitPadding = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CascadedShadowMap() {
            // The -1 sentinels keep the first calculateSplitPoints call with positive distances
            // from matching the cache.
            lastNearDist = -1.0f;
            lastFarDist = -1.0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Matrix getShadowMatrix( ViewState viewState, AABB sceneBound, ref IDirectionalLight dirLight,
            int iteration ) {
            Matrix lightProj = new Matrix();
            Matrix projection = new Matrix();

            // With this flag on, both matrices stay at their zero defaults and no slice projection
            // is built.
            if (!FeatureSwitches.FeatureFlags.IsEnabled(4708)) {
                lightProj = Matrix.Identity;

                // calculate view space near and far distance
                float viewSpaceNearDist = splitPoints[iteration];
                float viewSpaceFarDist = splitPoints[iteration + 1];

                // cut visual frustum based on far/near
                if ( iteration > 0 )
                    viewSpaceNearDist -= splitPadding;
                // Padding widens only the inner boundaries. Example with points [1,10,40,100] and
                // padding 2: slice 1 spans 8 to 42, and slice 0 keeps its near value of 1.
                if ( iteration < numSplits - 1 )
                    viewSpaceFarDist += splitPadding;

                // Recorded before the light update so that getOptimalAdjustFactor returns this
                // slice's factor.
                currentSplit = iteration;
                projection = Math3D.MatrixPerspectiveFovRH( viewState.fovy, viewState.aspect, viewSpaceNearDist, viewSpaceFarDist );
            }

            // The current inverse is saved here so it can be put back once this slice is done.
            Matrix temp = viewState.invViewProj;

            // calculate inverse projection of current frusta
            Matrix mat = viewState.view * projection;
            Matrix.Invert( ref mat, out viewState.invViewProj );

            Vector3 vtemp;
            dirLight.GetDirection(out vtemp);

            // re-calculate shadow box
            UpdateSceneBound( ref sceneBound, viewState, vtemp );

            // Receives this map, so the light can read the current split state.
            dirLight.UpdateShadowMatrix( viewState, this );

            // Restores the saved inverse so later slices start from the unmodified view state.
            viewState.invViewProj = temp;

            return lightProj;
        }
    }
}
