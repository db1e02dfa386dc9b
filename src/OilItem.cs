/*
 * On contact with a Player-tagged collider, calls Hitting on its AirSupport parent, calls
 * PowerBoostOn on the player and rolls an extra effect.
 */
using UnityEngine;

public class OilItem : MonoBehaviour
{
    public AirSupport parent;
    public void OnEnable()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            parent.Hitting();
            if (StageData.instance != null)
            {
                StageData.instance.objPlayer.GetComponent<Player>().PowerBoostOn();

                // 700 of the 1000 values from 0 to 999 leave a remainder below 70, so
                // HackingSpyAttack runs 70 percent of the time. Otherwise the item sound plays.
                int currNum = Random.Range(0, 1000);

                if (currNum % 100 < 70)
                {
                    StageData.instance.objPlayer.GetComponent<Player>().HackingSpyAttack();
                }
                else
                {
                    SoundManager.instance.PlayEffectFromCore(ESoundEffectType.Item);
                }
            }
        }
    }
}
