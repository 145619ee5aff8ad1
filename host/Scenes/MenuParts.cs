using UnityEngine;

/// <summary>
/// Parts the menu scenes share: the status bar, the goals panel and a panel faded in and out by
/// SmoothShow.
/// </summary>
public static class MenuParts
{
    /// <summary>
    /// Hearts, money, the heart countdown and the two plus buttons.
    /// </summary>
    public static StatusBar StatusBar(Transform parent)
    {
        var bar = Build.Ui("StatusBar", parent).AddComponent<StatusBar>();

        var hearts = Build.Image(bar.transform, "Hearts", "heart");
        bar.heartsNumber = Build.Text(hearts.transform, "Number", "0");
        bar.timeText = Build.Text(hearts.transform, "Time", "00:00");
        Build.Button(hearts.transform, "Plus", bar, "OnHeartPlusClicked");

        var money = Build.Image(bar.transform, "Money", "coin");
        bar.moneyNumber = Build.Text(money.transform, "Number", "0");
        Build.Button(money.transform, "Plus", bar, "OnMoneyPlusClicked");

        return bar;
    }

    /// <summary>
    /// Adds a SmoothShow to holder and makes the child it fades, with its CanvasGroup; a hidden
    /// child starts transparent and inactive.
    /// </summary>
    public static Transform Fading(GameObject holder, string childName, bool visible)
    {
        var child = Build.Ui(childName, holder.transform);
        child.AddComponent<CanvasGroup>().alpha = visible ? 1f : 0f;
        child.SetActive(visible);
        holder.AddComponent<SmoothShow>().child = child;
        return child.transform;
    }

    /// <summary>
    /// The goals panel: its window (child 0, named windowName; built visible, GoalsPanel hides it
    /// itself at Start) holds the three money and zombie goals, the go and the close buttons.
    /// </summary>
    public static GoalsPanel GoalsPanel(Transform canvas, string windowName, out Transform window)
    {
        var goalsObject = Build.Ui("GoalsPanel", canvas);
        var goals = goalsObject.AddComponent<GoalsPanel>();
        window = Fading(goalsObject, windowName, true);

        goals.moneyGoals = new UnityEngine.UI.Text[3];
        goals.enemyGoals = new UnityEngine.UI.Text[3];
        for (int i = 0; i < 3; i++)
        {
            goals.moneyGoals[i] = Build.Text(window, "MoneyGoal" + (i + 1), "0");
            goals.enemyGoals[i] = Build.Text(window, "ZombieGoal" + (i + 1), "0");
        }
        goals.goButton = Button(window, "GoButton", goals, "OnGoClick", "GO");
        Build.Button(window, "CloseButton", goals, "OnCloseClick");
        return goals;
    }

    /// <summary>
    /// A button with a label child, as the menus' buttons are; a term localizes the label.
    /// </summary>
    public static UnityEngine.UI.Button Button(Transform parent, string name, MonoBehaviour target, string method, string label, string term = null)
    {
        var button = Build.Button(parent, name, target, method);
        var text = Build.Text(button.transform, "Label", label);
        if (term != null)
            Localize(text, term);
        return button;
    }

    /// <summary>
    /// A label whose text comes from a term of the localization file.
    /// </summary>
    public static void Localize(UnityEngine.UI.Text label, string term)
    {
        label.gameObject.AddComponent<I2.Loc.Localize>().mTerm = term;
    }
}
