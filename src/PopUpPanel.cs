/*
 * Shows one upgrade, login or reset popup at a time, applies the chosen action through StageData,
 * then hands control back to GameUI. InitPanel hides every popup, clears the two click guards and
 * opens the popup for the given part. After each InitPanel, the buy and reset handlers act at most
 * once. Upgrade prices grow linearly with the part's current level, and a reset refunds ninety
 * percent of the summed prices.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpPanel : MonoBehaviour
{
    /// <summary>
    /// The part chosen in InitPanel; UpgradeBtClick prices and upgrades this part.
    /// </summary>
    private EUpgradePart currentPart;

    public GameObject objLoingPop;
    public GameObject objPowerPop;
    public GameObject objCoolingPop;
    public GameObject objDurabilityPop;
    public GameObject objMaximumPop;
    public GameObject objBalancingPop;

    public Text PowerTotal;
    public Text CoolTotal;
    public Text DuraTotal;
    public Text MaxTotal;
    public Text BalanTotal;
    public Text PowerCost;
    public Text CoolCost;
    public Text DuraCost;
    public Text MaxCost;
    public Text BalanCost;

    public GameObject objResetPop;

    /// <summary>
    /// Set after a successful purchase so repeated clicks cannot spend coins twice before the panel
    /// closes.
    /// </summary>
    private bool Push = false;
    /// <summary>
    /// Set on the first reset so a second click cannot pay the refund again.
    /// </summary>
    private bool Refunding = false;

    public void InitPanel(EUpgradePart part)
    {
        Push = false;
        Refunding = false;

        currentPart = part;
        objLoingPop.SetActive(false);
        objPowerPop.SetActive(false);
        objCoolingPop.SetActive(false);
        objDurabilityPop.SetActive(false);
        objMaximumPop.SetActive(false);
        objBalancingPop.SetActive(false);
        objResetPop.SetActive(false);

        PopOpen(part);
    }

    public void PopOpen(EUpgradePart part)
    {
        switch (part)
        {
            case EUpgradePart.Power:
                PowerTotal.text = StageData.instance.TOTALCOIN.ToString() + " c";
                // The next level's price is (level + 1) * costRatio; e.g. level 2 with costRatio
                // 100 shows 300 c.
                PowerCost.text = ((StageData.instance.GetAddPower() + 1) * StageData.instance.costRatio).ToString() + " c";
                objPowerPop.SetActive(true);
                break;

            case EUpgradePart.Cooling:
                CoolTotal.text = StageData.instance.TOTALCOIN.ToString() + " c";
                CoolCost.text = ((StageData.instance.GetAddCooling() + 1) * StageData.instance.costRatio).ToString() + " c";
                objCoolingPop.SetActive(true);
                break;

            case EUpgradePart.Durability:
                DuraTotal.text = StageData.instance.TOTALCOIN.ToString() + " c";
                DuraCost.text = ((StageData.instance.GetAddDurability() + 1) * StageData.instance.costRatio).ToString() + " c";
                objDurabilityPop.SetActive(true);
                break;

            case EUpgradePart.MaximumSpeed:
                MaxTotal.text = StageData.instance.TOTALCOIN.ToString() + " c";
                MaxCost.text = ((StageData.instance.GetAddMaximumSpeed() + 1) * StageData.instance.costRatio).ToString() + " c";
                objMaximumPop.SetActive(true);
                break;

            case EUpgradePart.Balancing:
                BalanTotal.text = StageData.instance.TOTALCOIN.ToString() + " c";
                BalanCost.text = ((StageData.instance.GetAddBalancing() + 1) * StageData.instance.costRatio).ToString() + " c";
                objBalancingPop.SetActive(true);
                break;

            // The Login and Reset popups show no coin or price text.
            case EUpgradePart.Login:
                objLoingPop.SetActive(true);
                break;

            case EUpgradePart.Reset:
                objResetPop.SetActive(true);
                break;
        }
    }

    public void UpgradeBtClick()
    {
        if (Push == true)
            return;

        // Stays 0 for parts outside the five upgradeable ones.
        int cost = 0;

        switch (currentPart)
        {
            case EUpgradePart.Power:
                cost = (StageData.instance.GetAddPower() + 1) * StageData.instance.costRatio;
                break;
            case EUpgradePart.Cooling:
                cost = (StageData.instance.GetAddCooling() + 1) * StageData.instance.costRatio;
                break;
            case EUpgradePart.Durability:
                cost = (StageData.instance.GetAddDurability() + 1) * StageData.instance.costRatio;
                break;
            case EUpgradePart.MaximumSpeed:
                cost = (StageData.instance.GetAddMaximumSpeed() + 1) * StageData.instance.costRatio;
                break;
            case EUpgradePart.Balancing:
                cost = (StageData.instance.GetAddBalancing() + 1) * StageData.instance.costRatio;
                break;
        }

        if(CanUpgrade(cost) == true)
        {
            // The guard is set only when the purchase goes ahead, so a failed coin check leaves
            // the button usable.
            Push = true;

            StageData.instance.SpendCoin(cost);
            StageData.instance.SetUpgradePart(currentPart, EUpgradeSet.Upgrade);
            GameUI.instance.PopUpPanelExitToUpgradePanel();
        }
    }

    /// <summary>
    /// An equal balance is enough: 300 coins can buy a 300 c upgrade.
    /// </summary>
    public bool CanUpgrade(int cost)
    {
        if (StageData.instance.TOTALCOIN < cost)
        {
            return false;
        }
        else
            return true;
    }

    public void ExitBtClick()
    {
        GameUI.instance.PopUpPanelExitToUpgradePanel();
    }

    public void LoginExit()
    {
        GameUI.instance.PopUpPanelExitToEndPanel();
    }

    public void LoginGps()
    {
        // Starts the Google Play Games sign-in through the GPSManager singleton, then returns to
        // the end panel.
        Singleton<GPSManager>.GetInstance.LoginGPGS();

        GameUI.instance.PopUpPanelExitToEndPanel();
    }

    public void ResetAllUpgrade()
    {
        if (Refunding == true)
            return;
        else
            Refunding = true;

        int refund = 0;
        // The refund is summed from the current levels before StageData.ResetAllUpgrade runs;
        // doing it afterwards would read the cleared levels.
        refund += RefundCoin(StageData.instance.GetAddPower());
        refund += RefundCoin(StageData.instance.GetAddCooling());
        refund += RefundCoin(StageData.instance.GetAddDurability());
        refund += RefundCoin(StageData.instance.GetAddMaximumSpeed());
        refund += RefundCoin(StageData.instance.GetAddBalancing());

        // Integer division truncates before scaling, so 605 becomes 60 * 9 = 540.
        refund = (refund / 10) * 9; //90%만 환급해줌

        StageData.instance.ResetAllUpgrade();
        StageData.instance.AddTotalCoin(refund);

        GameUI.instance.PopUpPanelExitToUpgradePanel();
    }

    /// <summary>
    /// Total paid to reach the given level, costRatio * value * (value + 1) / 2; e.g. level 3 with
    /// costRatio 100 gives 100 + 200 + 300 = 600. Zero or negative levels give 0.
    /// </summary>
    public int RefundCoin(int value)
    {
        int cost = 0;
        for (int i = 0; i < value; i++)
        {
            cost += (i + 1) * StageData.instance.costRatio;
        }

        return cost;
    }
}
