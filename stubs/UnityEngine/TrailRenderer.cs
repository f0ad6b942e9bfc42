// Stand-in for Unity's TrailRenderer (UnityEngine): holds the trail's time and width multiplier, draws nothing.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;
    }
}
