/*
 * Serializable shapes for footer icon data. Each icon class carries the iconName that the footer
 * turns into "_on_icon" and "_off_icon" sprite names, and some carry a badge count. MultiIconData
 * holds one optional MultiData per button, and MultiData lists the variants of one button by
 * situation type. getSituationMatchIcon picks the variant that FooterIcon.changeSituation applies.
 * A null MultiData or list means the button keeps its base sprites.
 */
using UnityEngine;
using System;

namespace GallerexGlobal {
    namespace Data
    {
        public class FooterIconData
        {
            [Serializable]
            public class IconData
            {
                public string iconName;
                /// <summary>
                /// Drives the badge on the gacha, unit and other buttons, where it is shown only
                /// when above zero and displayed with a limit of 99.
                /// </summary>
                public int count; //交換BOXの本数表示
                /// <summary>
                /// The situation this variant belongs to; it is matched against the requested type
                /// or the ALWAYS category.
                /// </summary>
                public int type;
            }

            [Serializable]
            public class GachaIconData
            {
                public string iconName;
                public int count;
            }

            [Serializable]
            public class QuestIconData
            {
                public string iconName;
            }

            [Serializable]
            public class HomeIconData
            {
                public string iconName;
            }

            [Serializable]
            public class TradeIconData
            {
                public string iconName;
            }

            [Serializable]
            public class OtherIconData
            {
                public string iconName;
            }

            [Serializable]
            public class UnitIconData
            {
                public string iconName;
                public int count; //交換BOXの本数表示
            }

            [Serializable]
            public class MultiIconData
            {
                public MultiData home = null;
                public MultiData quest = null;
                public MultiData unit = null;
                public MultiData gacha = null;
                public MultiData trade = null;
                public MultiData other = null;
            }

            [Serializable]
            public class MultiData
            {
                public IconData[] list = null;

                /// <summary>
                /// The whole list is scanned and later matches overwrite earlier ones, so the last
                /// entry that is either ALWAYS or equal to type wins: for a list [type 4, ALWAYS]
                /// and type 4, the ALWAYS entry is returned. A null list or no match returns null.
                /// </summary>
                public IconData getSituationMatchIcon(int type = 1)
                {
                    IconData ret = null;
                    if (this.list != null) {
                        foreach (IconData iconData in this.list) {
                            if (iconData.type == (int)EventData.SituationsCategory.ALWAYS) {
                                ret = iconData;
                            } else if (iconData.type == type) {
                                ret = iconData;
                            }
                        }
                    }
                    return ret;
                }
            }
        }
    }
}
