/*
 * Serializable save state; the constructor starts a new game with zero money, three hearts, a
 * five-slot ability level array and a wheel use time in the past.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

[Serializable]
public class DataBlob
{
    public DateTime wheelLastUseTime;
    public int money;
    public int heartsNumber;

    public int[] abilities;

    public List<PersistentStorage.LevelState> levelStates;
    public int[] storageItemsAmounts;

    public DataBlob()
    {

        money = 0;
        heartsNumber = 3;

        wheelLastUseTime = DateTime.Now.AddDays(-2); //older that 1 day, so no timer

        abilities = new int[5];
    }

}
