/*
 * Empty marker component that PuzzleObjectif looks for on colliders.
 */
using UnityEngine;

public class PuzzlePlayer : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
