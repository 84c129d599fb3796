/*
 * Asset pairing one enemy prefab with a per-cycle amount curve. SpawnCo evaluates the curve at the
 * current cycle, rounds it, and places that many enemies at random navmesh points on the given
 * hex. Each enemy faces the castle, with a TinyWait pause between spawns.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using MoreMountains.Tools;

public class SpawnerData : ScriptableObject
{
    [SerializeField] private Enemy enemy;
    [SerializeField] private AnimationCurve nightToAmount;

    public IEnumerator SpawnCo(Hex hex)
    {
        // RoundToInt rounds halves to even, so 2.5 spawns 2 and 0.4 spawns none.
        var count = Mathf.RoundToInt(nightToAmount.Evaluate(GameManager.Instance.CurrentCycle));
        for (int i = 0; i < count; i++)
        {
            if (NavMesh.SamplePosition(hex.RandomPointOnHex(), out var hit, 4f, NavMesh.AllAreas))
            {
                var enemyInstance = Instantiate(enemy, hit.position, Quaternion.identity);
                enemyInstance.transform.forward = (Map.Instance.Castle.transform.position - hit.position).normalized;
            }
            else
            {
                Debug.LogError("Couldn't place enemy on board");
            }
            yield return MMCoroutine.WaitFor(GameManager.TinyWait);
        }
    }
}
