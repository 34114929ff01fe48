/*
 * Makes its object follow a target in FixedUpdate. With wall clipping, a sphere cast from
 * wallClipStartPos toward the target pulls the goal in front of anything in wallClipMask. With
 * damping, position and rotation ease toward the goal, and the distance from wallClipStartPos sets
 * the transparency of the listed renderers. Without damping, transform.Set copies the target
 * directly. Materials are gathered on each enable through UpdateMaterials.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    [SerializeField]
    public Transform target;

    [SerializeField]
    public float positionDamping;

    [SerializeField]
    public float rotationDamping;

    public bool useDamping = true;

    [Header("WallClip")]
    public bool useWallClip;

    public LayerMask wallClipMask;

    public Transform wallClipStartPos;

    public float sphereCastRadius = 0.3f;

    public Renderer[] transparentRenderers;

    public AnimationCurve transparencyByDistanceCurve;

    public List<Material> materials;

    private void OnEnable()
    {
        UpdateMaterials();
    }

    private void FixedUpdate()
    {
        if (!target)
        {
            Debug.LogError("There is no target!");
            return;
        }

        Vector3 resultPosition = target.position;

        if(useWallClip)
        {
            resultPosition = WallClipPosition();
        }

        if (useDamping)
        {
            // Lerp clamps t to 1. With a step of 0.02 s and damping 5, each step closes 10% of the
            // remaining gap.
            resultPosition = Vector3.Lerp(transform.position, resultPosition, Time.deltaTime * positionDamping);
            transform.position = resultPosition;

            // Gives 0 at wallClipStartPos and 1 at the target, or 1 without a wallClipStartPos. It
            // drives both the transparency and the blend of rotation between the two.
            float normalizedPosition = wallClipStartPos ? (transform.position - wallClipStartPos.position).magnitude / (wallClipStartPos.position - target.position).magnitude : 1;
            SetTransparency(transparencyByDistanceCurve.Evaluate(normalizedPosition));

            Quaternion newRotation = wallClipStartPos ? Quaternion.Lerp(wallClipStartPos.rotation, target.rotation, normalizedPosition) : target.rotation;
            transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * rotationDamping);
        }
        else
        {
            transform.Set(target, false, false);
        }
    }

    /// <summary>
    /// Reads wallClipStartPos directly, so useWallClip needs it assigned.
    /// </summary>
    private Vector3 WallClipPosition()
    {
        RaycastHit hit;
        Vector3 direction = target.position - wallClipStartPos.position;
        // The ray starts one radius behind wallClipStartPos so a wall right at the start is still
        // hit; the cast length adds that radius back.
        Ray ray = new Ray(wallClipStartPos.position - direction.normalized * sphereCastRadius, direction);
        if (Physics.SphereCast(ray, sphereCastRadius, out hit, direction.magnitude + sphereCastRadius, wallClipMask, QueryTriggerInteraction.Ignore))
        {
            // The point stops six radii short of the hit distance. With radius 0.3 and a hit at 4,
            // it lies 2.2 from wallClipStartPos toward the target.
            return wallClipStartPos.position + direction.normalized * (hit.distance - sphereCastRadius * 6);
        }
        return target.position;
    }

    public void UpdateMaterials()
    {
        // Renderer.materials returns this renderer's own material instances, so the alpha set
        // later touches only these renderers.
        materials = new List<Material>();
        foreach (Renderer r in transparentRenderers)
            materials.AddRange(r.materials);
    }

    private void SetTransparency(float transparency)
    {
        // Only the alpha channel changes; the RGB values are kept.
        foreach (Material m in materials)
            m.color = new Color(m.color.r, m.color.g, m.color.b, transparency);
    }
}
