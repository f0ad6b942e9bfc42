// Stand-in for the LightningBolt asset's LightningBoltScript (DigitalRuby.LightningBolt): Trigger() fires one bolt, recorded (count and end point), drawn nowhere.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public GameObject StartObject;
        public GameObject EndObject;

        // Not members of the asset: what the last bolts did, for hosts and tests to read.
        public int TriggerCount { get; private set; }
        public Vector3 LastEnd { get; private set; }

        // One bolt from StartObject (or this object) to EndObject (or this object).
        public void Trigger()
        {
            TriggerCount++;
            LastEnd = EndObject != null ? EndObject.transform.position : transform.position;
        }
    }
}
