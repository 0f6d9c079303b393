/*
 * Assigns the configured sorting layer name to this object's particle system renderer at Start.
 */
using UnityEngine;

public class SetParticleSortingLayer : MonoBehaviour
{
    public string sortingLayerName;

    void Start()
    {
        particleSystem.renderer.sortingLayerName = sortingLayerName;
    }
}
