/*
 * Serializable data holder derived from DataInterface that groups card and item arrays,
 * newInsList, a pay count, two display flags and stepInfo. The constructor resets every field
 * except stepInfo to null, zero or false.
 */
using UnityEngine;
using System;
using libmwf.Connect;

/// <summary>
/// ガチャ関連に使うデータをまとめるためのクラスぽい
/// </summary>
[Serializable]
public class GachaData : DataInterface
{
    public MenuCardParam[] cardList;
    public ItemInfo[] itemList;
    public ulong[] newInsList;
    public int payCount;
    public bool isRareAnimation;
    public bool isClose;
	public GachaStepupInfo[] stepInfo;

    public GachaData() : base()
    {
        this.cardList = null;
        this.itemList = null;
        this.newInsList = null;
        this.payCount = 0;
        this.isRareAnimation = false;
        this.isClose = false;
    }   
}
