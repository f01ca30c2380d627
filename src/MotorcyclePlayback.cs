/*
 * Collects the motorcycle's transforms by name for replay use and makes its rigidbody kinematic
 * while ReplayManager rewinds.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotorcyclePlayback : MonoBehaviour
{
    Motorcycle motorcycle;

    Dictionary<string, Transform> recordableTransformsDict = new Dictionary<string, Transform>();
    public Dictionary<string, Transform> RecordableTransformsDict
    {
        get
        {
            return this.recordableTransformsDict;
        }
    }

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled object receives no rewind
        // events.
        ReplayManager.rewindStartEvent += rewindStartEvent;
        ReplayManager.rewindEndEvent += rewindEndEvent;
    }
    void OnDisable()
    {
        ReplayManager.rewindStartEvent -= rewindStartEvent;
        ReplayManager.rewindEndEvent -= rewindEndEvent;
    }

    void Start()
    {
        this.motorcycle = this.gameObject.GetComponent<Motorcycle>();

        this.recordableTransformsDict = new Dictionary<string, Transform>();
        // The empty-string key maps to the motorcycle's own transform; the dictionary is rebuilt
        // here, replacing the one created with the field.
        this.recordableTransformsDict[string.Empty] = this.transform;

        // Without a ragdoll only the motorcycle's own transform is recorded.
        if (this.motorcycle.RiderRagdoll == null)
            return;

        List<Rigidbody> rbs = new List<Rigidbody>(this.motorcycle.RiderRagdoll.GetComponentsInChildren<Rigidbody>(true));

        this.recordableTransformsDict[this.motorcycle.RiderRagdoll.transform.name] = this.motorcycle.RiderRagdoll.transform;
        foreach (Rigidbody rb in rbs)
        {
            // Inactive rigidbodies are included; transforms sharing a name overwrite each other,
            // and the last one found wins.
            this.recordableTransformsDict[rb.transform.name] = rb.transform;
        }
    }

    void rewindStartEvent()
    {
        // A kinematic body ignores forces, so physics does not move the bike while it is rewound.
        this.motorcycle.Rigidbody.isKinematic = true;
    }
    void rewindEndEvent()
    {
        this.motorcycle.Rigidbody.isKinematic = false;
    }
}
