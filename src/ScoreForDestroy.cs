/*
 * A flag the tests and example read to see whether a centre shot landed.
 */
using UnityEngine;

public class ScoreForDestroy : MonoBehaviour
{
    public bool centerShot;
}
