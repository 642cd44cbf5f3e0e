/*
 * Holds a transform together with a saved position and rotation.
 */
using UnityEngine;

public class BodyPart
{
    public Transform transform;
    public Vector3 storedPosition;
    public Quaternion storedRotation;
}
