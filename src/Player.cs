/*
 * Keeps the player's session state in static fields. SetTaskFoods, when data is present, draws up
 * to five random unlocked foods into selectedFoods and picks task foods from them. Above level 10
 * it also sets createLen and isCreateBomb.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static class Player
{
    public static string udid = SystemInfo.deviceUniqueIdentifier;
    public static string uid;
    public static string token;
    public static PlayerData data;
    public static bool isNewUser = false;
    public static bool isCreateBomb=false;
    public static int createLen=0;
    public static int tranks = 100;
    public static float apple_wudian=0;

    public static void SetTaskFoods()
    {
        // Without data nothing is changed, including createLen and isCreateBomb.
        if (data != null)
        {
            // Picked foods are removed from this copy so no food is drawn twice, and unLockFoods
            // stays unchanged.
            List<int> _list = new List<int>();
            for (int i = 0; i < data.unLockFoods.Count; i++)
            {
                _list.Add(data.unLockFoods[i]);
            }
            List<int> _barr = new List<int>();
            // Draws at most five distinct foods; with three unlocked foods only three are drawn.
            while (_barr.Count < 5 && _list.Count > 0)
            {
                int _ind = UnityEngine.Random.Range(0, _list.Count);
                _barr.Add(_list[_ind]);
                _list.RemoveAt(_ind);
            }
            data.selectedFoods.Clear();
            for (int i = 0; i < _barr.Count; i++)
            {
                data.selectedFoods.Add(_barr[i]);
            }
            data.taskFoods.Clear();
            // With four or five drawn, two distinct task foods are taken, and each is appended to
            // selectedFoods a second time, so five picks give seven entries.
            if (_barr.Count > 3)
            {
                while (data.taskFoods.Count < 2)
                {
                    int _ind = UnityEngine.Random.Range(0, _barr.Count);
                    data.taskFoods.Add(_barr[_ind]);
                    data.selectedFoods.Add(_barr[_ind]);
                    _barr.RemoveAt(_ind);
                }
            }
            else if(_barr.Count > 0)
            {
                int _ind = UnityEngine.Random.Range(0, _barr.Count);
                data.taskFoods.Add(_barr[_ind]);
                data.selectedFoods.Add(_barr[_ind]);
            }

            if (data.level > 10)
            {
                // The integer overload of Range excludes its upper bound, so this gives 5 to 9.
                createLen = UnityEngine.Random.Range(5,10);
                if (data.level <= 20)
                {
                    // The bomb is set only when GameUtility.Rand returns 0. The first weight rises
                    // from 2 to 4 to 6 across the level bands, and above level 50 the bomb is
                    // always set.
                    isCreateBomb = GameUtility.Rand(new int[] { 2, 8 }, 10) == 0 ? true : false;
                }
                else if (data.level > 20 && data.level <= 30)
                {
                    isCreateBomb = GameUtility.Rand(new int[] { 4, 6 }, 10) == 0 ? true : false;
                }
                else if (data.level > 30 && data.level <= 50)
                {
                    isCreateBomb = GameUtility.Rand(new int[] { 6, 4 }, 10) == 0 ? true : false;
                }
                else
                {
                    isCreateBomb = true;
                }
            }
        }
    }
}
