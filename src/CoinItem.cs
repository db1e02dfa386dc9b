/*
 * On contact with a Player-tagged collider, calls Hitting on its AirSupport parent, adds 100 bonus
 * coins and rolls an extra effect.
 */
using UnityEngine;

public class CoinItem : MonoBehaviour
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
            if (GameUI.instance != null)
            {
                GameUI.instance.AddBonusCoin(100);
            }

            if (StageData.instance != null)
            {
                int currNum = Random.Range(0, 1000);

                // currNum spans 0 to 999, and 700 of those values leave a remainder below 70.
                // HackingSpyAttack therefore runs 70 percent of the time, otherwise the item sound
                // plays.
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
