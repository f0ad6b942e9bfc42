// Stand-in for the Unity UI Extensions ScoreboardTimerView (UnityEngine.UI.Extensions): shows targetScore as a time m:ss.ff on the Text of its object each frame.
namespace UnityEngine.UI.Extensions
{
    public class ScoreboardTimerView : MonoBehaviour
    {
        public float targetScore;

        private void Update()
        {
            Text label = GetComponent<Text>();
            if (label == null)
            {
                return;
            }
            int hundredths = (int)(targetScore * 100f);
            label.text = string.Format("{0}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
        }
    }
}
