using Microsoft.Xna.Framework;

namespace Engine.Base
{
    /// <summary>
    /// Skins a mesh's channels: ApplyInvMatrix combines the pose with the inverse bind matrices,
    /// then positions and normals are written through the writer, stride bytes apart.
    /// </summary>
    public interface ISkinCalculator
    {
        void ApplyInvMatrix(Matrix[] resultMatrices, Matrix[] matBones, int matI, int[] map);
        void TransformCoordinates(VertexStreamWriter streamWriter, int stride, int inputStreamId, Matrix[] resultMatrices, int[] map);
        void TransformNormals(VertexStreamWriter streamWriter, int stride, int inputStreamId, Matrix[] resultMatrices, int[] map);
    }
}
