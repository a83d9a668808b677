/*
 * MonoBehaviour with no members.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
}
