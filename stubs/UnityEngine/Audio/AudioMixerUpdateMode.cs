// Stand-in for Unity's AudioMixerUpdateMode (UnityEngine.Audio): which time a mixer's transitions follow.
namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode
    {
        Normal = 0,
        UnscaledTime = 1
    }
}
