/*
 * An archer tower that, while enabled, scans a sphere for enemies each frame, keeps one target,
 * and fires a single reused projectile that flies to it over a fixed time before dealing damage.
 * All archers share a static dictionary of targets. FindTarget uses it to prefer enemies no other
 * archer holds. Entries are added through the currentTarget setter and removed in OnDestroy.
 * OnPhaseStart, subscribed in Start, switches the component on only at night and resets the shot
 * timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;

public class Archer : MonoBehaviour
{
    [SerializeField] private float radius;
    [SerializeField] private float cooldown;
    [SerializeField] private int damage;
    [SerializeField] private LayerMask layer;
    [SerializeField] private Transform projectileOrigin;
    [SerializeField] private Transform projectile;
    [SerializeField] private MMFeedbacks ShootFeedback;

    /// <summary>
    /// Shared by every Archer instance. A key stays mapped to null after its archer drops a target,
    /// so null values also appear in the Values scans.
    /// </summary>
    private static Dictionary<Archer, Enemy> currentTargets = new Dictionary<Archer, Enemy>();
    private Enemy currentTarget
    {
        // An archer with no entry yet reads as having no target.
        get => currentTargets.ContainsKey(this) ? currentTargets[this] : null;
        set
        {
            if (!currentTargets.ContainsKey(this)) currentTargets.Add(this, default);
            currentTargets[this] = value;
        }
    }
    private float flyTime => 0.3f;


    private Tile ParentTile;
    /// <summary>
    /// Fixed buffer for OverlapSphereNonAlloc, so at most 64 colliders in range are considered.
    /// </summary>
    private Collider[] _targets = new Collider[64];
    private List<Enemy> targetCandidates = new List<Enemy>();
    private float nextShotTime;

    private void Start()
    {
        ParentTile = GetComponentInParent<Tile>();
        if (ParentTile == null) Debug.LogError("This Archer has no parent tile");
        GameManager.Instance.OnPhaseStart += OnPhaseStart;
        projectile.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        GameManager.Instance.OnPhaseStart -= OnPhaseStart;
        currentTargets.Remove(this);
    }

    private void OnPhaseStart(GameManager.Phase phase)
    {
        // Update runs only at night and only while the parent tile is unflipped. Day and GameOver
        // disable the archer.
        enabled = (phase == GameManager.Phase.Night && !ParentTile.IsFlipped);
        nextShotTime = Time.time + Random.Range(0f, 0.1f); // randomize a little the firing cycle
    }

    private void Update()
    {
        FindTarget();
        if (Time.time > nextShotTime && currentTarget != null)
        {
            // With a cooldown of 2, the next shot comes between 1.96 and 2.04 seconds later.
            nextShotTime = Time.time + Random.Range(cooldown * 0.98f, cooldown * 1.02f); // Randomize firing cadence a little
            Shoot();
        }
    }

    public void UpdateStats(float cooldown, float damage)
    {
        this.cooldown = cooldown;
        // Fractional damage is truncated, so 2.9 becomes 2.
        this.damage = (int)damage;
    }

    private void FindTarget()
    {
        // If current target is valid and only targeted by us, early exit, 
        if (currentTarget != null 
            && currentTarget.ValidTarget 
            && 1 == currentTargets.Values.Count(m => m == currentTarget)
            && radius >= Vector3.Distance(currentTarget.transform.position, transform.position))
        {
            return;
        }
        // Reached when the target is missing, invalid, out of range or shared. Clearing it first
        // keeps this archer's old pick out of the Values counts below.
        currentTarget = null;
        targetCandidates.Clear();
        var count = Physics.OverlapSphereNonAlloc(transform.position, radius, _targets, layer);
        for (int i = 0; i < count; i++)
        {
            var candidate = _targets[i].GetComponentInParent<Enemy>();
            if (candidate != null && candidate.ValidTarget)
            {
                // Try to prevent 2 archers from shooting the same target
                if (currentTargets.Values.Count(m => m == candidate) >= 1)
                {
                    // Enemies already held by another archer are kept as fallbacks. The first
                    // enemy nobody holds ends the search at once.
                    targetCandidates.Add(candidate);
                }
                else
                {
                    currentTarget = candidate;
                    return;
                }
            }
        }
        if (targetCandidates.Count > 0)
        {
            // All enemies have been overtargetted, might as well shoot at one again
            currentTarget = targetCandidates.Random();
            return;
        }
    }

    private void Shoot()
    {
        projectile.gameObject.SetActive(true);
        ShootFeedback?.PlayFeedbacks();
        // Each shot starts a new coroutine that moves the one shared projectile transform.
        StartCoroutine(ProjectileCo());
    }

    private IEnumerator ProjectileCo()
    {
        var start = projectileOrigin.position;
        // Only the first end point uses Target. Later frames follow the enemy's transform position
        // instead.
        var end = currentTarget.Target;
        projectile.transform.position = start;
        var startTime = Time.time;
        var endTime = Time.time + flyTime;
        var progress = 0f;
        while (1 > progress)
        {
            if (currentTarget != null) end = currentTarget.transform.position;
            // Progress runs from 0 to 1 over flyTime (0.3 s), clamped by InverseLerp, so the loop
            // ends on the first frame at or past endTime.
            progress = Mathf.InverseLerp(startTime, endTime, Time.time);
            projectile.transform.position = Vector3.Lerp(start, end, progress);
            projectile.LookAt(end, Vector3.up);
            yield return null;
        }
        // Damage goes to whatever currentTarget is on arrival, and FindTarget may have changed it
        // during the flight.
        currentTarget?.Damage(damage);
        projectile.gameObject.SetActive(false);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
