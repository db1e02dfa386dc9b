/*
 * On contact with a Player-tagged collider, calls Hitting on its AirSupport parent, calls
 * RefreshHitting on the player and rolls an extra effect.
 */
using UnityEngine;

public class IceItem : MonoBehaviour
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
                StageData.instance.objPlayer.GetComponent<Player>().RefreshHitting();

                // A remainder below 70 holds for 700 of the 1000 possible values. That gives a 70
                // percent chance of HackingSpyAttack, otherwise the item sound plays.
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
