/*
 * A static holder for composition state shared across screens: the chosen base card, the chosen
 * materials, price and summed experience, the limit-break flag, and the last result.
 * ResultData.setParamater copies a server result and decides whether there is a result to show.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositionData {
    public class ProductionData {
        public List<string> materialsResourceNameList = new List<string>();
        public int materialsSumExp;
        public uint baseExp;

        public ProductionData() {
            this.materialsSumExp = 0;
            this.baseExp = 0;
        }
    }

    public class ResultData {
        public MenuCardParam beforeParam;
        public MenuCardParam afterParam;
		public bool perfect;
		public bool inRareCard;
		public bool inSameCard;
		public bool shortageGameMoney;
        public bool isResult;
		public int beforeGameMoney;
		public int totalGameMoneyCost;
		public int afterGameMoney;

		public ResultData() {
			this.perfect = false;
			this.inRareCard = false;
			this.inSameCard = false;
			this.shortageGameMoney = false;
            this.isResult = false;
			this.beforeGameMoney = 0;
			this.totalGameMoneyCost = 0;
			this.afterGameMoney = 0;
        }

        /// <summary>
        /// A null result or a null param array returns early with isResult false, and
        /// s_IsLimitBreak is left unchanged. Otherwise a money shortage makes isResult false, and
        /// s_IsLimitBreak is still updated. param[0] becomes the before-state and param[1] the
        /// after-state, but only when the array holds at least two entries.
        /// </summary>
        public void setParamater(CompositionResultData data) {
            if (data == null) {
                isResult = false;
                return;
            }
            perfect = data.perfect;
            inRareCard = data.inRareCard;
            inSameCard = data.inSameCard;
			shortageGameMoney = data.shortageGameMoney;
			beforeGameMoney = data.beforeGameMoney;
			totalGameMoneyCost = data.totalGameMoneyCost;
			afterGameMoney = data.afterGameMoney;

            if (data.param == null) {
                isResult = false;
                return;
            }
            if (data.param.Length > 1) {
                beforeParam = data.param[0];
                afterParam = data.param[1];
            }

			if(shortageGameMoney) {
				isResult = false;
			} else {
	            isResult = true;
			}
			
			if(data.isLimitBreak){
				s_IsLimitBreak = true;
			}else{
				s_IsLimitBreak = false;
			}
        }
    }


    /// <summary>
    /// A null value means no base card is chosen. The base selection screen resets it in initialize
    /// and in finish.
    /// </summary>
    public static MenuCardParam s_SelectIcon = null;
    public static List<GameObject> s_SelectMaterialsObjectList = new List<GameObject>();
    public static List<MenuCardParam> s_SelectMaterialsList = new List<MenuCardParam>();
    public static ProductionData s_ProductionData = new ProductionData();
    public static int s_CompositionPrice = 0;
	public static int s_CompositionSumExp = 0;
	public static bool s_IsLimitBreak = false;
    public static int s_beforeLimitBreakCount = 0;
    public static string s_callScene = "";

    public static ResultData s_CompositionResultData = new ResultData();
}
