// Stand-in for Unity's LineRenderer (UnityEngine): holds the line's points, gradient and width settings, draws nothing.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public Gradient colorGradient { get; set; }
        public int numCornerVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        // Like Unity, an index outside positionCount is ignored.
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < positions.Length)
            {
                positions[index] = position;
            }
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }

        public void SetPositions(Vector3[] newPositions)
        {
            Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
        }
    }
}
