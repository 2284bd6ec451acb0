/*
 * Ranks evolution recipes by handing each recipe's base card, and the order type, to the matching
 * card comparer through compareBase. sortAlgorithm_evolution chains three keys: the evolved card's
 * card_no, then the base card's sort_no, then recipeId. Each later key is used only when the keys
 * before it gave 0.
 */
using UnityEngine;

/// <summary>
/// Comparers of the evolution recipe list. Each compares the recipes' base cards with the card
/// comparers; a recipe without a base card is left unordered.
/// </summary>
public static class EvolutionSortAlgorithm
{
	public static int sortAlgorithm_get_time(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		return compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_get_time );
	}

	public static int sortAlgorithm_level(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		return compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_level );
	}

	public static int sortAlgorithm_sort_no(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		return compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_sort_no );
	}

	public static int sortAlgorithm_favorite(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		return compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_favorite );
	}

	public static int sortAlgorithm_attribute(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		return compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_attribute );
	}

	public static int sortAlgorithm_rare(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		return compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_rare );
	}

	public static int sortAlgorithm_product(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		return compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_product );
	}

	/// <summary>
	/// By the card number of the evolved card, then by the base card's number, then by recipe.
	/// </summary>
	public static int sortAlgorithm_evolution(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type)
	{
		int ret = 0;
		// If either recipe has no evolved card, ret stays 0 and the order falls through to the
		// base card.
		if( obj1.evolutionCardParam != null && obj2.evolutionCardParam != null )
		{
			ret = SummarySortAlgorithm.sortEvaluation( obj1.evolutionCardParam.card_no, obj2.evolutionCardParam.card_no, type );
		}
		if( ret == 0 )
		{
			ret = compareBase( obj1, obj2, type, CardSortAlgorithm.sortAlgorithm_sort_no );
		}
		// recipeId comes last, so two recipes sharing both cards still get a fixed order. For
		// example, with equal evolved card_no and equal base sort_no, recipeIds 7 and 9 decide.
		return ( ret == 0 ) ? SummarySortAlgorithm.sortEvaluation( obj1.recipeId, obj2.recipeId, type ) : ret;
	}

	private static int compareBase(Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type, SortRunnable.SortAlgorithm algorithm)
	{
		// A missing base card on either side counts as a tie (0), not as first or last. Such a
		// recipe's place then depends on the sort that calls this.
		if( obj1.baseCardParam == null || obj2.baseCardParam == null )
		{
			return 0;
		}
		return algorithm( obj1.baseCardParam, obj2.baseCardParam, type );
	}
}
