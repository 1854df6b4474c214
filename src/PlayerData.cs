/*
 * Default save for a new player: level 1, full volume, knife 2001 and food 1001 selected, foods
 * 1001 to 1003 unlocked, and empty selected and task lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 玩家存档。新玩家解锁Shop表里的食物，装备Shop表里的刀
/// </summary>
[Serializable]
public class PlayerData
{
    public int version;
    public int level = 1;
    public float volume = 1;
    public int ucutid = 2001;
    public int ufoodid = 1001;
    public List<int> unLockFoods = new List<int>() { 1001, 1002, 1003 };
    public List<int> selectedFoods = new List<int>();
    public List<int> taskFoods = new List<int>();
}
