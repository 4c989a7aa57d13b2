using UnityEngine;

public static class ManagerMoney
{
    public static int Money { set; get; }
    public static int MaximumMoney { set; get; }

    public static void substract(int amount)
    {
        // A zero amount returns early and skips the save and HUD refresh.
        if (amount == 0)
            return;

        // THE MONEY CAN NOT BE LOWER THAN 0
        Money = Mathf.Max(Money - amount, 0);
        updateData();
    }

    public static void add(int amount)
    {
        if (amount == 0)
            return;

        // THE MONEY CAN NOT BE HIGHER THAN THE MAXIMUM
        Money = Mathf.Min(Money + amount, MaximumMoney);
        updateData();
    }

    /// <summary>
    /// Every change is saved at once and shown on the HUD, so Menu.HUD.instance must exist.
    /// </summary>
    private static void updateData()
    {
        ManagerUser.UserInfo.Money = Money;
        ManagerUser.dataSave();
        // UPDATE MONEY SHOWN ON SCREEN
        Menu.HUD.instance.setScore(ManagerUser.UserInfo.Money);
    }

    public static bool canPay(int amount)
    {
        return amount <= Money;
    }

    public static int getMoney()
    {
        return Money;
    }

    public static int getMaximumMoney()
    {
        return MaximumMoney;
    }

    // Buys the ads removal
    public static void buyFreeAd()
    {
        ManagerUser.UserInfo.Advertisment = false;
    }
}
