/*
 * Serializable inspector entry: a Material with a 0–1 range, and health and satiety from 1 to 50.
 */
using UnityEngine;

[System.Serializable]
public struct MaterialProbability
{
    public Material material;
    [Range(0f, 1f)]
    public float range;
    [Range(1f, 50f)]
    public float health;
    [Range(1f, 50f)]
    public float satiety;
}
