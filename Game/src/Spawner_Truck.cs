using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

/// <summary>
/// Reinforcement truck: once called, it sends out reinforcementCount random soldiers, one every
/// reinforcementDelay seconds, each walking in soldierMoveDir.
/// </summary>
public class Spawner_Truck : MonoBehaviour
{
    [SerializeField] private GameObject[] characters;
    [SerializeField] private Transform spawnTransform;
    [SerializeField] private int reinforcementCount = 3;
    [SerializeField] private float reinforcementDelay = 1f;
    [SerializeField] private int soldierMoveDir = 1;

    public void CallReinforcementSequence()
    {
        Timing.RunCoroutine(ReinforcementSequence());
    }

    private IEnumerator<float> ReinforcementSequence()
    {
        for (int i = 0; i < reinforcementCount; i++)
        {
            // Timing runs on through the pause, so the truck holds its soldiers back until the game resumes.
            while (GlobalManager.instance.gamePaused)
            {
                yield return 0;
            }

            // Every character prefab needs a SoldierController.
            GameObject go = Instantiate(characters[UnityEngine.Random.Range(0, characters.Length)], spawnTransform.position, spawnTransform.rotation);
            go.GetComponent<SoldierController>().moveDirInt = soldierMoveDir;
            yield return Timing.WaitForSeconds(reinforcementDelay);
        }
    }
}
