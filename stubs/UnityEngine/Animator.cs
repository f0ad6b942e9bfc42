// Stand-in for Unity's Animator (UnityEngine): keeps parameters and the last played state; runs no animation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private string playedState;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            playedState = stateName;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        // As in Unity, a trigger reads back through GetBool; with no state machine here it stays set.
        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public int GetInteger(string name)
        {
            int value;
            return ints.TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>
        /// Ignores layerIndex and reports the last name given to Play, while Unity reports the
        /// state its controller actually reached.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(playedState);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        /// <summary>
        /// Unlike Unity, this does not accept the layer-qualified "Layer.State" form.
        /// </summary>
        public bool IsName(string name)
        {
            return name == stateName;
        }
    }
}
