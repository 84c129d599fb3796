/*
 * An enemy unit that waits until the night phase, walks a navmesh path to the castle hex and bombs
 * the castle once it is close enough. Instances register in a static list and announce spawn and
 * removal through static events. State goes from Waiting to Walking at night start. From there it
 * either becomes Charging, then Bombing, then Dead through the Bomb coroutine and its feedback, or
 * becomes Dead through Kill. Return does the final cleanup on both paths.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    public enum State { Waiting, Walking, Dead, Bombing, Charging }
    public static System.Action<Enemy> OnEnemySpawn;
    public static System.Action<Enemy> OnEnemyRemoved;
    public static List<Enemy> ActiveEnemies = new();
    /// <summary>
    /// Charging enemies still count as targets, but Damage only lands while Walking.
    /// </summary>
    public bool ValidTarget => currentState == State.Walking || currentState == State.Charging;
    /// <summary>
    /// Finds the child Animator on first use and caches it.
    /// </summary>
    private Animator Anim => _anim = _anim ? _anim : GetComponentInChildren<Animator>();
    private NavMeshAgent Agent => _agent = _agent ? _agent : GetComponent<NavMeshAgent>();
    /// <summary>
    /// Aim point is the first child's position, so the object needs at least one child.
    /// </summary>
    public Vector3 Target => transform.GetChild(0).position;

    [SerializeField] public IntStat MaxHealth;
    [SerializeField] public IntStat CastleDamage;
    [SerializeField] public FloatStat Speed;
    [SerializeField] private MMFeedbacks OnSpawnFeedback;
    [SerializeField] private MMFeedbacks OnBombFeedback;
    [SerializeField] private MMFeedbacks OnDeathFeedback;

    private Animator _anim;
    private NavMeshAgent _agent;
    private State currentState;
    private int currentHealth;
    private float lastPathCheck;
    private Vector3 lastCheckPoint;

    private void OnEnable()
    {
        GameManager.Instance.OnPhaseStart += OnPhaseStart;
        Speed.OnModifiersChange += SpeedChanged;

        OnSpawnFeedback?.Initialization();
        OnSpawnFeedback?.PlayFeedbacks();

        currentState = State.Waiting;
        // Placeholder health until night start sets it from MaxHealth.
        currentHealth = 1;

        // Guard keeps the static list free of duplicates if the object is re-enabled.
        if (!ActiveEnemies.Contains(this)) { ActiveEnemies.Add(this); }
        OnEnemySpawn?.Invoke(this);

        // Baseline time and position for the stuck check in Update.
        lastPathCheck = Time.time;
        lastCheckPoint = transform.position;
    }

    private void OnDisable()
    {
        GameManager.Instance.OnPhaseStart -= OnPhaseStart;
    }

    private void SpeedChanged(float speed)
    {
        Agent.speed = speed;
    }

    private void OnPhaseStart(GameManager.Phase phase)
    {
        if (phase == GameManager.Phase.Night)
        {
            currentHealth = MaxHealth.ModifiedValue;
            Agent.speed = Speed.ModifiedValue;

            // With no path to the castle, the enemy is killed instead of staying in Waiting.
            if (!Agent.SetDestination(Map.Instance.CastleHex.transform.position))
            {
                Kill();
                Debug.LogWarning("No path for poor hellspawn");
                return;
            }

            currentState = State.Walking;

            Anim.SetBool("Run", true);
            // A random offset keeps enemies' run animations out of step.
            Anim.SetFloat("Offset", Random.Range(0.0f, 1.0f));
        }
    }

    private void Update()
    {
        if (currentState == State.Walking)
        {
            float distance = Vector3.Distance(transform.position, Map.Instance.CastleHex.transform.position);
            // Leaving Walking inside Bomb stops this branch from starting a second coroutine next
            // frame.
            if (HexMetrics.innerRadius >= distance)
            {
                StartCoroutine(Bomb());
                return;
            }

            // Every 8 seconds, or when the agent is stopped, the position is compared with the
            // last checkpoint. For example, if it moved only 0.05 units since then, the enemy is
            // killed as stuck.
            if (Agent.isStopped || Time.time > lastPathCheck + 8f)
            {
                float check_distance = Vector3.Distance(transform.position, lastCheckPoint);
                if (0.1f > check_distance)
                {
                    Kill();
                    Debug.LogWarning("poor hellspawn suicide");
                    return;
                }

                lastPathCheck = Time.time;
                lastCheckPoint = transform.position;
            }
        }
        // Game over freezes enemies in any state.
        if (GameManager.Instance.CurrentPhase == GameManager.Phase.GameOver)
        {
            currentState = State.Waiting;
            Anim.SetBool("Run", false);
            Agent.isStopped = true;
        }
    }

    public void Damage(int amount)
    {
        // Enemies that are waiting, charging, bombing or dead ignore damage.
        if (currentState != State.Walking) { return; }

        currentHealth -= amount;
        // For example, 3 health minus 5 damage gives -2, which kills.
        if (0 >= currentHealth)
        {
            Kill();
        }
    }

    private void Kill()
    {
        currentState = State.Dead;
        Agent.isStopped = true;
        Anim.SetBool("Run", false);
        // Ends any running Bomb coroutine so a killed enemy cannot bomb.
        StopAllCoroutines();

        currentHealth = 0;
        // Disabling stops Update and unhooks the phase event through OnDisable; Return follows
        // after 2 seconds.
        enabled = false;
        OnDeathFeedback?.PlayFeedbacks();
        Invoke(nameof(Return), 2f);
    }

    private IEnumerator Bomb()
    {
        currentState = State.Charging;
        Agent.isStopped = true;
        Anim.SetBool("Run", false);

        yield return MMCoroutine.WaitFor(1f);

        // Rechecks the state after the wait, because game over may have reset it to Waiting.
        if (currentState == State.Charging)
        {
            currentState = State.Bombing;
            Map.Instance.Castle.Damage(CastleDamage.ModifiedValue);
            // Subscribe before playing so the completion callback fires; the callback unsubscribes
            // itself.
            OnBombFeedback.Events.OnCompleteAction += OnBombComplete;
            OnBombFeedback.PlayFeedbacks();
        }
    }

    private void OnBombComplete()
    {
        currentState = State.Dead;
        OnBombFeedback.Events.OnCompleteAction -= OnBombComplete;
        Return();
    }

    private void Return()
    {
        MaxHealth.Clear();
        CastleDamage.Clear();
        Speed.Clear();
        Speed.OnModifiersChange -= SpeedChanged;

        ActiveEnemies.Remove(this);
        OnEnemyRemoved?.Invoke(this);
        Anim.SetBool("Run", false);
        Destroy(gameObject);
    }
}
