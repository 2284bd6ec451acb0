/*
 * Comparison functions for sorting card lists, each returning an int whose sign orders two cards
 * and whose zero means a tie. Each public sortAlgorithm_ method compares one card field through a
 * private helper, and many fall back to sort_base (card number, then instanceId descending) when
 * that field ties, so the order of keys is fixed inside each method. All field comparisons go
 * through the inherited sortEvaluation with the requested OrderType. One set of overloads takes UI
 * GameObjects and first resolves their MenuCardParam or IconBase components; the other takes
 * MenuCardParam values directly, and some members of the two sets use different orders for the
 * same key.
 */
using UnityEngine;

public class CardSortAlgorithm : SummarySortAlgorithm
{
	/// <summary>
	/// ソート条件：取得日時
	/// </summary>
	public static int sortAlgorithm_get_time(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		// Both cards are resolved to their MenuCardParam through the IconCardParameter component;
		// every GameObject overload except sortAlgorithm_deckset starts with this same lookup.
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		// A missing object or component is reported as a tie (0) rather than an exception, so a
		// list holding such objects can still be sorted.
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		// Acquisition order has no tie-break key; two cards with the same instanceId return 0.
		return get_time( param1, param2, type );
	}
	
	/// <summary>
	/// ソート条件：レベル
	/// </summary>
	public static int sortAlgorithm_level(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		int ret = level( param1, param2, type );
		// On equal levels the card-number and instanceId fallback always runs ascending, whatever
		// order was asked for the level itself; for example, a descending level sort still breaks
		// a tie between two level-50 cards by card_no in ascending order.
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート条件：カードNo.
	/// </summary>
	public static int sortAlgorithm_sort_no(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		int ret = sort_no( param1, param2, type );
		// Cards sharing a card number, such as copies of the same card, are ordered by instanceId
		// descending regardless of type.
		ret = ( ret == 0 ) ? get_time( param1, param2, OrderType.Descending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート条件：ロック
	/// </summary>
	public static int sortAlgorithm_favorite(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		// Here the lock status follows the caller's order, unlike the MenuCardParam overload,
		// which forces it to descending.
		int ret = favorite(param1, param2, type);
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：攻撃力
	/// </summary>
	public static int sortAlgorithm_attack(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		int ret = attack(param1, param2, type);
		// A tie in attack falls back to card number only, not to sort_base, so two cards with
		// attack 500 and the same card_no return 0 with no instanceId comparison.
		ret = ( ret == 0 ) ? sort_no( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：チャージ（回復力）
	/// </summary>
	public static int sortAlgorithm_recovery(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		int ret = recovery( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：ダメージ（体力）
	/// </summary>
	public static int sortAlgorithm_hitpoint(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		int ret = hp( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：レアリティ
	/// </summary>
	public static int sortAlgorithm_rare(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		int ret = rare( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：属性
	/// </summary>
	public static int sortAlgorithm_attribute(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}

		int ret = attribute( param1, param2, type );
		// Attribute ties use sort_base ascending, as rarity, hit point and recovery ties do.
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：商品系列
	/// </summary>
	public static int sortAlgorithm_product(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		
		// The product line key is card_category; sort_material compares the same field.
		int ret = product(param1, param2, type);
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：限界突破
	/// </summary>
	public static int sortAlgorithm_limit(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		
		// Limit-break ordering compares limitBreakCount, so two cards both at count 0 fall through
		// to sort_base.
		int ret = limit(param1, param2, type);
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：基本
	/// </summary>
	public static int sortAlgorithm_base(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		// sort_base already carries its own instanceId tie-break, so nothing further is added.
		return sort_base( param1, param2, type );
	}

	/// <summary>
	/// ソート関数：売却ゴールド
	/// </summary>
	public static int sortAlgorithm_price(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		MenuCardParam param1 = getMenuCardParam( obj1 );
		MenuCardParam param2 = getMenuCardParam( obj2 );
		if ( param1 == null || param2 == null )
		{
			return 0;
		}
		// Equal prices are not broken further and return 0.
		return sort_price( param1, param2, type );
	}

	/// <summary>
	/// ソート関数：所属
	/// </summary>
	public static int sortAlgorithm_deckset(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, SummarySortAlgorithm.OrderType type)
	{
		// Deck membership is read from the IconBase component rather than from MenuCardParam, so
		// this comparison does not depend on an IconCardParameter being present.
		IconBase icon1 = getIconBase( obj1 );
		IconBase icon2 = getIconBase( obj2 );
		if ( icon1 == null || icon2 == null )
		{
			return 0;
		}
		return sort_deckset( icon1, icon2, type );
	}

	/// <summary>
	/// ソート条件：取得日時
	/// </summary>
	public static int sortAlgorithm_get_time(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// The MenuCardParam overloads do no null check; both arguments must be non-null because
		// the helpers read their fields directly.
		return get_time( param1, param2, type );
	}

	/// <summary>
	/// ソート条件：レベル
	/// </summary>
	public static int sortAlgorithm_level(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = level( param1, param2, type );
		// Unlike the GameObject overload, the tie-break here uses the caller's order, so a
		// descending level sort also orders equal-level cards by card_no descending, while
		// instanceId stays descending.
		ret = ( ret == 0 ) ? sort_base( param1, param2, type ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート条件：カードNo.
	/// </summary>
	public static int sortAlgorithm_sort_no(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = sort_no( param1, param2, type );
		ret = ( ret == 0 ) ? get_time( param1, param2, OrderType.Descending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート条件：ロック
	/// </summary>
	public static int sortAlgorithm_favorite(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// Lock status is compared in descending order whatever type is, and type governs only the
		// card-number tie-break.
		int ret = favorite(param1, param2, OrderType.Descending);
		ret = ( ret == 0 ) ? sort_base( param1, param2, type ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：攻撃力
	/// </summary>
	public static int sortAlgorithm_attack(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = attack( param1, param2, type );
		// As in the GameObject overload, attack ties stop at card number ascending.
		ret = ( ret == 0 ) ? sort_no( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：チャージ（回復力）
	/// </summary>
	public static int sortAlgorithm_recovery(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = recovery( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：ダメージ（体力）
	/// </summary>
	public static int sortAlgorithm_hitpoint(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = hp( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：レアリティ
	/// </summary>
	public static int sortAlgorithm_rare(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = rare( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：属性
	/// </summary>
	public static int sortAlgorithm_attribute(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = attribute( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：商品系列
	/// </summary>
	public static int sortAlgorithm_product(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = product( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：キズナ
	/// </summary>
	public static int sortAlgorithm_love(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// love is cast to int before comparison; ties fall back to sort_base ascending.
		int ret = love( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}

	/// <summary>
	/// ソート関数：限界突破
	/// </summary>
	public static int sortAlgorithm_limit(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = limit( param1, param2, type );
		ret = ( ret == 0 ) ? sort_base( param1, param2, OrderType.Ascending ) : ret;
		return ret;
	}
	
	/// <summary>
	/// ソート関数：基本
	/// </summary>
	public static int sortAlgorithm_base(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		return sort_base( param1, param2, type );
	}

	/// <summary>
	/// ソート関数：売却ゴールド
	/// </summary>
	public static int sortAlgorithm_price(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		return sort_price( param1, param2, type );
	}

	/// <summary>
	/// ソート関数：アビリティに使用
	/// </summary>
	public static int sortAlgorithm_material(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// The material order is a three-key chain: card_category always descending, then card
		// number in the caller's order, then instanceId descending; each later key runs only when
		// the earlier ones return 0.
		int ret = sort_material( param1, param2, OrderType.Descending );
		ret = ( ret == 0 ) ? sort_no( param1, param2, type ) : ret;
		ret = ( ret == 0 ) ? get_time( param1, param2, OrderType.Descending ) : ret;
		return ret;
	}

	/// <summary>
	/// カード番号順
	/// </summary>
	private static int sort_no(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// カードNo.
		int ret = sortEvaluation( param1.card_no, param2.card_no, type );
		return ret;
	}
	
	/// <summary>
	/// HP順
	/// </summary>
	private static int hp(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// HP値
		int ret = sortEvaluation( param1.hitpoint, param2.hitpoint, type );
		return ret;
	}
	
	/// <summary>
	/// 回復順
	/// </summary>
	private static int recovery(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// 回復力
		int ret = sortEvaluation( param1.recovery, param2.recovery, type );
		return ret;
	}
	
	/// <summary>
	/// 攻撃力順
	/// </summary>
	private static int attack(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// 攻撃力
		int ret = sortEvaluation( param1.attack, param2.attack, type );
		return ret;
	}
	
	/// <summary>
	/// 取得順
	/// </summary>
	private static int get_time(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// 取得順
		int ret = sortEvaluation(param1.instanceId, param2.instanceId, type );
		// Acquisition order is taken from instanceId; no timestamp field is read.
		return ret;
	}
	
	/// <summary>
	/// レベル順
	/// </summary>
	private static int level(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// レベル順
		int ret = sortEvaluation( (int)param1.level, (int)param2.level, type );
		// level is cast to int before comparison; two level-30 cards return 0 and go on to
		// whatever tie-break the caller applies.
		return ret;
	}

	/// <summary>
	/// 属性順
	/// </summary>
	private static int attribute(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// 属性順
		int ret = sortEvaluation( (int)param1.attribute, (int)param2.attribute, type );
		return ret;
	}

	/// <summary>
	/// レアリティ
	/// </summary>
	private static int rare(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = sortEvaluation( param1.rarity_sort_no, param2.rarity_sort_no, type );
		return ret;
	}

	/// <summary>
	/// 商品系列
	/// </summary>
	private static int product(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = sortEvaluation( (int)param1.card_category, (int)param2.card_category, type );
		return ret;
	}
	/// <summary>
	/// キズナ
	/// </summary>
	private static int love(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = sortEvaluation( (int)param1.love, (int)param2.love, type );
		return ret;
	}

	/// <summary>
	/// 限界突破
	/// </summary>
	private static int limit(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = sortEvaluation( param1.limitBreakCount, param2.limitBreakCount, type );
		return ret;
	}
	
	/// <summary>
	/// お気に入り
	/// </summary>
	private static int favorite(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// lock_status is passed to sortEvaluation as is, so its numeric values decide which lock
		// state comes first.
		int ret = sortEvaluation( param1.lock_status, param2.lock_status, type );
		return ret;
	}

	/// <summary>
	/// 標準ソート
	/// </summary>
	private static int sort_base(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// The standard order compares card_no in the requested order first.
		int ret = sort_no( param1, param2, type );
		// Only on equal card numbers does instanceId decide, and always descending; for example,
		// two copies of card_no 12 with instanceIds 7 and 9 are ordered by comparing 7 and 9 in
		// descending order.
		ret = ( ret == 0 ) ? get_time( param1, param2, OrderType.Descending ) : ret;
		
		return ret;
	}

	/// <summary>
	/// 売却ゴールド
	/// </summary>
	private static int sort_price(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		int ret = sortEvaluation( param1.price, param2.price, type );
		
		return ret;
	}

	/// <summary>
	/// アビリティに使用
	/// </summary>
	private static int sort_material(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type)
	{
		// Material sorting compares card_category, the same field product uses; only the order
		// passed in differs.
		int ret = sortEvaluation( (int)param1.card_category , (int)param2.card_category , type );
		
		return ret;
	}

	/// <summary>
	/// 所属
	/// </summary>
	private static int sort_deckset(IconBase icon1, IconBase icon2, SummarySortAlgorithm.OrderType type)
	{
		// Each icon is reduced to 1 when its ORGANIZATION attribute is active and -1 otherwise, so
		// only whether a card belongs to a set matters and every member compares equal to every
		// other member.
		int ret1 = ( icon1.isAttributeActive( IconAttribute.AttributeType.ORGANIZATION ) ) ? 1 : -1;
		int ret2 = ( icon2.isAttributeActive( IconAttribute.AttributeType.ORGANIZATION ) ) ? 1 : -1;
		return sortEvaluation( ret1, ret2, type );
	}
	
	/// <summary>
	/// Returns null for a null object, otherwise the IconBase component, which GetComponent returns
	/// as null when absent.
	/// </summary>
	public static IconBase getIconBase(GameObject obj)
	{
		if ( obj == null )
		{
			return null;
		}
		return obj.GetComponent<IconBase>();
	}
	
	/// <summary>
	/// Resolves a list entry to its card data through IconCardParameter; either a null object or a
	/// missing component yields null, which the GameObject comparers turn into a tie.
	/// </summary>
	public static MenuCardParam getMenuCardParam(GameObject obj)
	{
		if ( obj == null )
		{
			return null;
		}
		IconCardParameter param = obj.GetComponent<IconCardParameter>();
		if ( param == null )
		{
			return null;
		}
		return param.getMenuCardParam();
	}
}
