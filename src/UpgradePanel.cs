/*
 * Refreshes the upgrade screen from StageData: the coin balance with a " c" suffix and each part's
 * current level. Values are read only when InitPanel is called, so it must be called again after
 * any purchase or reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{
    public Text Coin;

    public Text Power;
    public Text Cooling;
    public Text Durability;
    public Text MaximumSpeed;
    public Text Balancing;

    public void InitPanel()
    {
        Coin.text = StageData.instance.TOTALCOIN.ToString() + " c";

        Power.text = StageData.instance.GetAddPower().ToString();
        Cooling.text = StageData.instance.GetAddCooling().ToString();
        Durability.text = StageData.instance.GetAddDurability().ToString();
        MaximumSpeed.text = StageData.instance.GetAddMaximumSpeed().ToString();
        Balancing.text = StageData.instance.GetAddBalancing().ToString();
    }
}
