/// <summary>
/// Upgradeable parts plus popup actions, and whether a change raises or lowers a level.
/// </summary>
public enum EUpgradePart
{
    Power,
    Durability,
    Cooling,
    MaximumSpeed,
    Balancing,
    Login,
    Reset,
    None
};

public enum EUpgradeSet
{
    Upgrade,
    Downgrade
};
