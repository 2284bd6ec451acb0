using UnityEngine;


/**
 * @file
 * @brief 改造用のクラス
 */

/// <summary>
/// 
/// </summary>
public class EvolutionData
{	
	/// <summary>
	/// 
	/// </summary>
	public class RecipeElement
	{
		/// <summary>
		/// These nested types are separate from the top-level Recipe and RecipeElement, which the
		/// windows use with extra fields such as cond.
		/// </summary>
		public int type;
		public int value;
	}

	/// <summary>
	/// 
	/// </summary>
	public class EvolutionCardParam
	{
		public int hp;
		public int attack;
		public int recovery;
	}

	/// <summary>
	/// 
	/// </summary>
	public class Recipe
	{
		public int recipeId;
		public RecipeElement[] elementList;
		public EvolutionCardParam evolutionCardParam;
	}

	/// <summary>
	/// 
	/// </summary>
	public class RecipeList
	{
		public ulong manage_id;
		public Recipe[] recipeList;
	}
}
