/*
 * Encounter subclass whose Start and Update bodies are empty, hiding Encounter.Start.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TestGymEncounter : Encounter
{
    public void Start()
    {
    }

    public void Update()
    {
    }
}
