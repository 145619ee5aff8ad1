/*
 * Reads three money goals and three zombie goals, each from a whitespace-separated string such as
 * "10 20 30".
 */
using UnityEngine;

public class LevelGoals
{
    public int[] money;
    public int[] zombies;
    public LevelGoals(string money, string zombies)
    {
        this.money = new int[3];
        this.zombies = new int[3];
        // A null separator with RemoveEmptyEntries splits on any whitespace and drops empty
        // pieces. Fewer than three numbers makes the loop index out of range, and non-numeric text
        // makes int.Parse throw.
        string[] moneyStrings = money.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        string[] zombieStrings = zombies.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < 3; i++)
        {
            this.money[i] = int.Parse(moneyStrings[i]);
            this.zombies[i] = int.Parse(zombieStrings[i]);
        }
    }
}
