/*
 * MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
