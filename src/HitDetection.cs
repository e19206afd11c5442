/*
 * Records the name of every collider entering this object's trigger, duplicates included.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitDetection : MonoBehaviour
{
    public List<string> hittenObjects = new List<string>();

    void OnTriggerEnter2D(Collider2D other)
    {
        hittenObjects.Add(other.gameObject.name);
    }
}
