// Stand-in for the race kit: the race manager and the racer's statistics, only what PepPlayer uses.
using System.Collections.Generic;
using UnityEngine;

public class RaceManager : MonoBehaviour
{
    public static RaceManager instance;
    public bool raceStarted;
    readonly List<(Transform racer, Transform node, float time)> respawns = new List<(Transform, Transform, float)>();

    void Awake()
    {
        instance = this;
    }

    public void RespawnRacer(Transform racer, Transform node, float delay)
    {
        respawns.Add((racer, node, Time.time + delay));
    }

    void Update()
    {
        foreach (var respawn in respawns.FindAll(r => r.time <= Time.time))
        {
            respawns.Remove(respawn);
            respawn.racer.position = respawn.node.position;
            respawn.racer.localRotation = respawn.node.localRotation;
            respawn.racer.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}

public class Statistics : MonoBehaviour
{
    public Transform lastPassedNode;
}
