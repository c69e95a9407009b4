/*
 * Computes card progression values from fixed tables: stats per level, coin prices, card counts,
 * ability multipliers, shield counts, and star-based item, cost and time requirements. Rarity and
 * position select a row from the static presets, and the level scales the base values linearly or
 * picks a tier. The overloads that take a CardID or Card resolve the cached card and forward to
 * the numeric versions, so the math lives in a few private or value-based methods. All tables are
 * public static mutable fields read on every call, so changing one at runtime changes every later
 * result.
 */
using UnityEngine;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards.Presets;

namespace Assets.Scripts.Objects.LeveledCards
{
	public class CardUpgradeConstants
	{
		/// <summary>
		/// Result of GetLevelStats; a reference type, so GetLevelStats(Card, int) can return null
		/// when the card has no definition.
		/// </summary>
		public class LevelStats
		{
			public int Quality;
			public int Attack;
			public int Speed;
			public int Defense;
			public int Goal;

			public LevelStats(int quality, int attack, int speed, int defense, int goal)
			{
				Quality = quality;
				Attack = attack;
				Speed = speed;
				Defense = defense;
				Goal = goal;
			}
		}

		/// <summary>
		/// Amount added to each stat for every level above 1, taken from one position entry of a
		/// CardClass.
		/// </summary>
		public struct LevelIncrement
		{
			public int Quality;
			public int Attack;
			public int Speed;
			public int Defense;
			public int Goal;

			public LevelIncrement(int quality, int attack, int speed, int defense, int goal)
			{
				Quality = quality;
				Attack = attack;
				Speed = speed;
				Defense = defense;
				Goal = goal;
			}
		}

		/// <summary>
		/// Fractions of the rarity's base quality that give a level-1 card its starting stats; 0.5
		/// turns a base quality of 10 into 5.
		/// </summary>
		public struct QualityModificator
		{
			public float Attack; // %
			public float Speed; // %
			public float Defense; // %
			public float Goal; // %

			public QualityModificator(float attackCoef, float speedCoef, float defenseCoef, float goalCoef)
			{
				Attack = attackCoef;
				Speed = speedCoef;
				Defense = defenseCoef;
				Goal = goalCoef;
			}
		}

		/// <summary>
		/// One tier of per-level coin increments, with one column per rarity; a zero means that
		/// level adds no coins for that rarity.
		/// </summary>
		public struct CoinClassIncrement
		{
			public int Common;
			public int Rare;
			public int Epic;
			public int Legendary;

			public CoinClassIncrement(int commonInc, int rareInc, int epicInc, int legendaryInc)
			{
				Common = commonInc;
				Rare = rareInc;
				Epic = epicInc;
				Legendary = legendaryInc;
			}
		}

		/// <summary>
		/// Per-level growth for one rarity, with one entry per position; BaseQuality is not set in
		/// the presets, because the base comes from the BaseQuality constants.
		/// </summary>
		public struct CardClass
		{
		    public int BaseQuality;
			public LevelIncrement AttackerIncrement;
			public LevelIncrement DefenderIncrement;
			public LevelIncrement MidfielderIncrement;
			public LevelIncrement GoalkeeperIncrement;
		}

		/// <summary>
		/// Lookup root for GetLevelStats: the modificators are chosen by position only, the
		/// increments by rarity and then by position.
		/// </summary>
		public struct LeveledPresets
		{
			public QualityModificator AttackerModificators;
			public QualityModificator DefenderModificators;
			public QualityModificator MidfielderModificators;
			public QualityModificator GoalKeeperModificators;

			public CardClass CommomCard;
			public CardClass RareCard;
			public CardClass EpicCard;
			public CardClass LegendaryCard;

		}

		#region Constants

		/// <summary>
		/// Per-level cost factors for one to five stars, multiplied by the clamped next level in
		/// UpgradeCost.
		/// </summary>
		public static int BaseCostStars1 = 250;
		public static int BaseCostStars2 = 500;
		public static int BaseCostStars3 = 750;
		public static int BaseCostStars4 = 1000;
		public static int BaseCostStars5 = 1250;


        /// <summary>
        /// Per-level time factors for one to five stars, multiplied by the clamped next level in
        /// UpgradeTime.
        /// </summary>
        public static int BaseTimeStars1 = 10;
	    public static int BaseTimeStars2 = 60;
	    public static int BaseTimeStars3 = 120;
	    public static int BaseTimeStars4 = 180;
	    public static int BaseTimeStars5 = 240;

		public static int QualityAdditionPerLevel = 5;
		public static int MaxLevel = 50;
		public static int UpgradesToLegendaryNeeded = 200;
		public static int PlayerMaxShields = 5;
		public static int OpponentMaxShields = 10;
		public static int DefenseValForOneShield = 50;
		public static int CardsBaseForLevel2 = 2;
		public static int CardsBaseForLevel5 = 10;
		public static int BeforeLevel5CardsInc = 2;
		public static int AfterLevel5CardsInc = 5;
		/// <summary>
		/// Level caps checked by IsUpgradable; a card can be upgraded only while its level is
		/// strictly below the cap for its rarity.
		/// </summary>
		public static int CommonMaxLevel = 40;
		public static int RareMaxLevel = 30;
		public static int EpicMaxLevel = 12;
		public static int LegendaryMaxLevel = 6;

		/// <summary>
		/// Level-1 quality for each rarity; GetLevelStats also multiplies these by the position
		/// modificators to get the starting attack, speed, defense and goal.
		/// </summary>
		public static int BaseQualityCommon = 10;
		public static int BaseQualityRare = 100;
		public static int BaseQualityEpic = 150;
		public static int BaseQualityLegendary = 350;
		/// <summary>
		/// Lowest level GetUpgradeCoinPrice charges for; asking for any lower level returns the
		/// bare base price.
		/// </summary>
		public static int MinBaseCoinLevel = 2;

		/// <summary>
		/// Coin price of reaching MinBaseCoinLevel for each rarity, before any tier increments are
		/// added.
		/// </summary>
		public static int BaseCoinPriceCommon = 200;
		public static int BaseCoinPriceRare = 1000;
		public static int BaseCoinPriceEpic = 10000;
		public static int BaseCoinPriceLegendary = 40000;

		/// <summary>
		/// Each rarity's increments give the position's main stat the largest share; for example, a
		/// Rare attacker gains 21 attack but only 6 defense per level.
		/// </summary>
		public static LeveledPresets leveledPresets = new LeveledPresets
		{
			AttackerModificators = new QualityModificator(0.5f, 0.3f, 0.1f, 0.1f),
			DefenderModificators = new QualityModificator(0.1f, 0.2f, 0.5f, 0.2f),
			MidfielderModificators = new QualityModificator(0.2f, 0.5f, 0.2f, 0.1f),
			GoalKeeperModificators = new QualityModificator(0.1f, 0.2f, 0.2f, 0.5f),

			CommomCard = new CardClass
			{
				AttackerIncrement = new LevelIncrement(10, 5, 3, 1, 1),
				DefenderIncrement = new LevelIncrement(10, 1, 2, 5, 2),
				GoalkeeperIncrement = new LevelIncrement(10, 1, 2, 2, 5),
				MidfielderIncrement = new LevelIncrement(10, 3, 5, 1, 1)
			},

			RareCard = new CardClass
			{
				AttackerIncrement = new LevelIncrement(45, 21, 12, 6, 6),
				DefenderIncrement = new LevelIncrement(45, 6, 9, 21, 9),
				GoalkeeperIncrement = new LevelIncrement(45, 6, 9, 9, 21),
				MidfielderIncrement = new LevelIncrement(45, 12, 21, 6, 6)
			},

			EpicCard = new CardClass
			{
				AttackerIncrement = new LevelIncrement(160, 80, 48, 16, 16),
				DefenderIncrement = new LevelIncrement(160, 16, 32, 80, 32),
				GoalkeeperIncrement = new LevelIncrement(160, 16, 32, 32, 80),
				MidfielderIncrement = new LevelIncrement(160, 48, 80, 16, 16)
			},

			LegendaryCard = new CardClass
			{
				AttackerIncrement = new LevelIncrement(480, 240, 144, 48, 48),
				DefenderIncrement = new LevelIncrement(480, 48, 96, 240, 96),
				GoalkeeperIncrement = new LevelIncrement(480, 48, 96, 96, 240),
				MidfielderIncrement = new LevelIncrement(480, 144, 240, 48, 48)
			}
		};

		/// <summary>
		/// Rows are tiers of five levels, chosen by (lvl + MinBaseCoinLevel) / 5 and capped at the
		/// last row; columns are read by rarity through GetCoinClassIncrement.
		/// </summary>
		public static CoinClassIncrement[] CoinIncrements = new[]
		{
			new CoinClassIncrement(300, 1000, 5000, 20000),
			new CoinClassIncrement(500, 5000, 25000, 100000),
			new CoinClassIncrement(1000, 10000, 50000, 400000),
			new CoinClassIncrement(2000, 20000, 100000, 800000),
			new CoinClassIncrement(3000, 30000, 400000, 0),
			new CoinClassIncrement(4000, 70000, 0, 0),
			new CoinClassIncrement(5000, 0, 0, 0),
			new CoinClassIncrement(10000, 0, 0, 0)
		};

		#endregion

		/// <summary>
		/// Stats grow linearly from level 1: quality is base plus (level-1) times the quality
		/// increment, and each other stat is the truncated base quality times its modificator plus
		/// (level-1) times its increment. For example, a Common attacker at level 3 gets attack
		/// (int)(10*0.5) + 2*5 = 15 and quality 10 + 2*10 = 30.
		/// </summary>
		public static LevelStats GetLevelStats(CardID cardID, PlayerClassTag position, PlayerRarityTag rarity, int level)
		{
			int quality;
			LevelIncrement lvlDev;
			// Looked up before the rarity switch, so a position that is not supported throws
			// before the rarity is checked.
			var mod = GetQualityModificator(position);

			switch (rarity)
			{
				case PlayerRarityTag.Common:
					quality = BaseQualityCommon;
					lvlDev = GetLevelIncrement(leveledPresets.CommomCard, position);
					break;
				case PlayerRarityTag.Rare:
					quality = BaseQualityRare;
					lvlDev = GetLevelIncrement(leveledPresets.RareCard, position);
					break;
				case PlayerRarityTag.Epic:
					quality = BaseQualityEpic;
					lvlDev = GetLevelIncrement(leveledPresets.EpicCard, position);
					break;
				case PlayerRarityTag.Legendary:
					quality = BaseQualityLegendary;
					lvlDev = GetLevelIncrement(leveledPresets.LegendaryCard, position);
					break;
				default:
					// Any rarity other than the four known tags has no base quality and fails
					// here.
					throw new System.ArgumentOutOfRangeException();
			}

		    level--; //because lvl 1 has all base stats, base on that mod per lvl are calculated
			
			// The starting part of each stat uses the base quality, not the leveled quality, so
			// only the increments grow with level.
			return new LevelStats(quality + (level * lvlDev.Quality), 
                (int)(quality * mod.Attack) + (level * lvlDev.Attack),
                (int)(quality * mod.Speed) + (level * lvlDev.Speed),
                (int)(quality * mod.Defense) + (level * lvlDev.Defense),
                (int)(quality * mod.Goal) + (level * lvlDev.Goal));
		}

		public static LevelStats GetLevelStats(Card card, int level)
		{
            // Returns null rather than throwing when the definition is missing; levels below 1 are
            // raised to 1 so the level-1 stats are the floor.
            if (card.Definition == null) return null;
            if (level < 1) level = 1;

			var position = card.Definition.ClassTag;
			var rarity = card.Definition.RarityTag;

			return GetLevelStats(card.CardID, position, rarity, level);
		}

        /// <summary>
        /// Maps rarity to its base coin price; unknown tags throw, which stops GetUpgradeCoinPrice.
        /// </summary>
        private static int GetCoinBasePrice(PlayerRarityTag playerRarity)
        {
            switch (playerRarity)
            {
                case PlayerRarityTag.Common:
                    return BaseCoinPriceCommon;
                case PlayerRarityTag.Rare:
                    return BaseCoinPriceRare;
                case PlayerRarityTag.Epic:
                    return BaseCoinPriceEpic;
                case PlayerRarityTag.Legendary:
                    return BaseCoinPriceLegendary;
                default:
                    throw new System.ArgumentOutOfRangeException("playerRarity");
            }
        }

        /// <summary>
        /// Selects the rarity column from one CoinIncrements row.
        /// </summary>
        private static int GetCoinClassIncrement(PlayerRarityTag playerRarity, CoinClassIncrement classIncrement)
        {
            switch (playerRarity)
            {
                case PlayerRarityTag.Common:
                    return classIncrement.Common;
                case PlayerRarityTag.Rare:
                    return classIncrement.Rare;
                case PlayerRarityTag.Epic:
                    return classIncrement.Epic;
                case PlayerRarityTag.Legendary:
                    return classIncrement.Legendary;
                default:
                    throw new System.ArgumentOutOfRangeException("playerRarity");
            }
        }

        /// <summary>
        /// Selects the position entry from a rarity's CardClass; unknown positions throw.
        /// </summary>
        private static LevelIncrement GetLevelIncrement(CardClass cardClass, PlayerClassTag position)
        {
            switch (position)
            {
                case PlayerClassTag.Attack:
                    return cardClass.AttackerIncrement;
                case PlayerClassTag.Defense:
                    return cardClass.DefenderIncrement;
                case PlayerClassTag.Midfielder:
                    return cardClass.MidfielderIncrement;
                case PlayerClassTag.GoalKeeper:
                    return cardClass.GoalkeeperIncrement;
                default:
                    throw new System.ArgumentOutOfRangeException("position");
            }
        }

        /// <summary>
        /// Selects the position's modificator set, which is the same for every rarity.
        /// </summary>
        private static QualityModificator GetQualityModificator(PlayerClassTag position)
        {
            switch (position)
            {
                case PlayerClassTag.Attack:
                    return leveledPresets.AttackerModificators;
                case PlayerClassTag.Defense:
                    return leveledPresets.DefenderModificators;
                case PlayerClassTag.Midfielder:
                    return leveledPresets.MidfielderModificators;
                case PlayerClassTag.GoalKeeper:
                    return leveledPresets.GoalKeeperModificators;
                default:
                    throw new System.ArgumentOutOfRangeException("position");
            }
        }

        /// <summary>
        /// Adds one increment per level from MinBaseCoinLevel up to the requested level, each taken
        /// from the tier of that level. For example, a Rare card at level 4 costs 1000 + 1000
        /// (level 2, tier 0) + 1000 (level 3, tier 0) = 3000, and at level 2 it costs only the base
        /// 1000.
        /// </summary>
        public static int GetUpgradeCoinPrice(Card card, int level)
        {
            if (level < MinBaseCoinLevel) level = MinBaseCoinLevel;

            int coinPrice = GetCoinBasePrice(card.Definition.RarityTag);

            for (int lvl = 0; lvl < level - MinBaseCoinLevel; lvl++)
            {
                // The tier changes every five levels (levels 2-4 use row 0, 5-9 use row 1, and so
                // on), and levels 37 and above stay on the last row.
                int inc = Mathf.Min((lvl + MinBaseCoinLevel) / 5, CoinIncrements.Length - 1);
                coinPrice += GetCoinClassIncrement(card.Definition.RarityTag, CoinIncrements[inc]);
            }


            return coinPrice;
        }

        /// <summary>
        /// Prices the next level: the cached card's current level plus one.
        /// </summary>
        public static int GetUpgradeCoinPrice(CardID cardId)
        {
            var c = Card.GetCachedCard(cardId);
            return GetUpgradeCoinPrice(c, c.Data.Level + 1);
        }

        /// <summary>
        /// Looks up the cached card and prices the given level for it.
        /// </summary>
        public static int GetUpgradeCoinPrice(CardID cardId, int level)
        {
            return GetUpgradeCoinPrice(Card.GetCachedCard(cardId), level);
        }

        /// <summary>
        /// Stats at the card's stored level, with the same null and clamping rules as the (Card,
        /// int) overload.
        /// </summary>
        public static LevelStats GetLevelStats(Card card)
		{
		    return GetLevelStats(card, card.Data.Level);
		}

        /// <summary>
        /// Looks up the cached card and returns its stats at its stored level.
        /// </summary>
        public static LevelStats GetLevelStats(CardID cardId)
        {
            return GetLevelStats(Card.GetCachedCard(cardId));
        }

        /// <summary>
        /// Looks up the cached card and returns its stats at the given level.
        /// </summary>
        public static LevelStats GetLevelStats(CardID cardId, int level)
        {
            return GetLevelStats(Card.GetCachedCard(cardId), level);
        } 

        #region Abilities

        /// <summary>
        /// A missing card or an unknown rarity gives a neutral multiplier of 1; rarer cards reach
        /// the higher tiers at much lower levels.
        /// </summary>
        public static float GetAbilityMultiplier(Card card, int level)
        {
            if (card == null) return 1;
            switch (card.Definition.RarityTag)
            {
                case PlayerRarityTag.Common:
                    return GetAbilityMultiplier(level, 10, 20, 30);
                case PlayerRarityTag.Rare:
                    return GetAbilityMultiplier(level, 8, 16, 24);
                case PlayerRarityTag.Epic:
                    return GetAbilityMultiplier(level, 3, 6, 9);
                case PlayerRarityTag.Legendary:
                    return GetAbilityMultiplier(level, 1, 2, 3);
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Three thresholds split the levels into four steps: below limit1 gives 1, below limit2
        /// gives 1.3, below limit3 gives 1.6, otherwise 2. For example, a Rare card at level 10 (8
        /// &lt;= 10 &lt; 16) gets 1.3.
        /// </summary>
        private static float GetAbilityMultiplier(int level, int limit1, int limit2, int limit3)
        {
            if (level < limit1) return 1;
            if (level < limit2) return 1.3f;
            if (level < limit3) return 1.6f;
            return 2f;
        }


        #endregion

		/// <summary>
		/// A card that is not in the cache counts as not upgradable.
		/// </summary>
		public static bool IsUpgradable(CardID cardID)
		{
            var card = Card.GetCachedCard(cardID);
            if (card == null) return false;

			return IsUpgradable(card);
		}

		/// <summary>
		/// True only for an owned, upgradable card whose owned copies reach the count needed for
		/// its next level.
		/// </summary>
		public static bool IsReadyToUprgrade(CardID cardID)
		{
            var card = Card.GetCachedCard(cardID);
            if (card != null && card.Data.Owned && IsUpgradable(card))
			{
				int curNumCards = card.Data.NumOfCardsOwned;
				int neededNum = GetNeededCardsForLevelUpgrade(card.Data.Level + 1);

				if (curNumCards >= neededNum)
					return true;
			}
			
			return false;
		}

		/// <summary>
		/// Missing data or definition, or a card that is not owned, returns false; any rarity other
		/// than Common, Rare or Epic is held to the Legendary cap.
		/// </summary>
		public static bool IsUpgradable(Card card)
		{
            if (card.Data == null || !card.Data.Owned || (card.Definition == null)) return false;

			if (card.Definition.RarityTag == PlayerRarityTag.Common)
                return card.Data.Level < CommonMaxLevel;

            if (card.Definition.RarityTag == PlayerRarityTag.Rare)
			    return card.Data.Level < RareMaxLevel;

            if (card.Definition.RarityTag == PlayerRarityTag.Epic)
                return card.Data.Level < EpicMaxLevel;

            return card.Data.Level < LegendaryMaxLevel;
		}

        /// <summary>
        /// The count rises by 2 per level up to level 4 and by 5 per level from level 5 on: level 3
        /// needs 4 cards, level 5 needs 10 and level 7 needs 20.
        /// </summary>
        public static int GetNeededCardsForLevelUpgrade(int level)
		{	
			if (level < 5)
				return (CardsBaseForLevel2 + ((level - 2) * BeforeLevel5CardsInc));

			return (CardsBaseForLevel5 + ((level - 5) * AfterLevel5CardsInc));
		}

		
		/// <summary>
		/// Rounds up, so any partial block of DefenseValForOneShield gives a whole shield: 120
		/// defense gives 2 shields plus 1 for the remainder 20, so 3.
		/// </summary>
		public static int GetShieldsForDefense(int defenseVal)
		{
			int numShields = defenseVal / DefenseValForOneShield; // base shiend
			int remainder = defenseVal % DefenseValForOneShield;
			
			if(remainder > 0)
				numShields += 1;

			return numShields;
		}

	    /// <summary>
	    /// Reads the cached card data for the ID; when the data is missing the result is null.
	    /// </summary>
	    public static CurrencyAmount[] UpgradeItems(CardID cardID)
	    {
	        var cData = CardData.GetCachedCardData(cardID);
            if (cData == null) return null;

            return null;
	    }

        /// <summary>
        /// Builds three item requirements: a fixed base by star count, then AddShiftedAmount on the
        /// target level (the current level plus one, clamped to 1-50). Stars outside 1-5 are
        /// clamped first, so one case of the switch always fills the array.
        /// </summary>
        public static CurrencyAmount[] UpgradeItems(int stars, int currenctLevel)
	    {
            currenctLevel++;

            CurrencyAmount[] items = new CurrencyAmount[3];


	        stars = MathHelper.Limit(stars, 1, 5);
            currenctLevel = MathHelper.Limit(currenctLevel, 1, 50);

            switch (stars)
	        {
                case 1:
                    items[0] = new CurrencyAmount(CurrencyID.Dumb1, 0);
                    items[1] = new CurrencyAmount(CurrencyID.Spring1, 0);
                    items[2] = new CurrencyAmount(CurrencyID.Wing1, 0);
                    break;
                case 2:
                    items[0] = new CurrencyAmount(CurrencyID.Dumb1, 4);
                    items[1] = new CurrencyAmount(CurrencyID.Spring1, 5);
                    items[2] = new CurrencyAmount(CurrencyID.Wing1, 5);
                    break;
                case 3:
                    items[0] = new CurrencyAmount(CurrencyID.Dumb1, 9);
                    items[1] = new CurrencyAmount(CurrencyID.Spring1, 10);
                    items[2] = new CurrencyAmount(CurrencyID.Wing1, 10);
                    break;
                case 4:
                    items[0] = new CurrencyAmount(CurrencyID.Dumb1, 14);
                    items[1] = new CurrencyAmount(CurrencyID.Spring1, 15);
                    items[2] = new CurrencyAmount(CurrencyID.Wing1, 15);
                    break;
                case 5:
                    items[0] = new CurrencyAmount(CurrencyID.Dumb1, 19);
                    items[1] = new CurrencyAmount(CurrencyID.Spring1, 20);
                    items[2] = new CurrencyAmount(CurrencyID.Wing1, 20);
                    break;
            }


            AddShiftedAmount(items, currenctLevel);

            return items;
	    }

        /// <summary>
        /// Every third level adds one to each item through extraReq, and the level mod 9 adds a
        /// rotating extra unit. For example, 2 stars at current level 3 gives amount 4: extraReq 1
        /// and rem 4, so the items go from 4,5,5 to 5,7,6.
        /// </summary>
        private static void AddShiftedAmount(CurrencyAmount[] upgradeItems, int amount)
        {
            // Cases 3, 6 and 0 add one to all three items, so the rotation repeats every nine
            // levels.
            var rem = amount % 9;
            var extraReq = (amount - 1) / 3;

            upgradeItems[0].Value += extraReq;
            upgradeItems[1].Value += extraReq;
            upgradeItems[2].Value += extraReq;


			switch (rem)
	        {
				// shifting by rotations
		        case 1:
			        upgradeItems[0].Value += 1;
			        upgradeItems[1].Value += 0;
			        upgradeItems[2].Value += 0;
			        break;
				case 2:
			        upgradeItems[0].Value += 0;
			        upgradeItems[1].Value += 1;
			        upgradeItems[2].Value += 1;
			        break;
				case 3:
			        upgradeItems[0].Value += 1;
			        upgradeItems[1].Value += 1;
			        upgradeItems[2].Value += 1;
			        break;
				case 4:
			        upgradeItems[0].Value += 0;
			        upgradeItems[1].Value += 1;
			        upgradeItems[2].Value += 0;
			        break;

		        case 5:
			        upgradeItems[0].Value += 1;
			        upgradeItems[1].Value += 0;
			        upgradeItems[2].Value += 1;
			        break;

		        case 6:
			        upgradeItems[0].Value += 1;
			        upgradeItems[1].Value += 1;
			        upgradeItems[2].Value += 1;
			        break;

		        case 7:
			        upgradeItems[0].Value += 0;
			        upgradeItems[1].Value += 0;
			        upgradeItems[2].Value += 1;
			        break;

		        case 8:
			        upgradeItems[0].Value += 1;
			        upgradeItems[1].Value += 1;
			        upgradeItems[2].Value += 0;
			        break;

		        case 0:
			        upgradeItems[0].Value += 1;
			        upgradeItems[1].Value += 1;
			        upgradeItems[2].Value += 1;
			        break;
	        }
		}

        /// <summary>
        /// Builds a text table of UpgradeItems for rows 1-50. Each row shows the requirement for
        /// the level after it, so rows 49 and 50 are the same because of the clamp at 50.
        /// </summary>
        public static string TestUpgradeItems(int stars)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder(500);
            str.Append(stars);
            str.Append(" stars:\n");
            for (int i = 1; i <= 50; i++)
            {
                str.Append(i + ":\t");
                var items = UpgradeItems(stars, i);
                // UpgradeItems(int, int) always returns three entries, so all three checks pass.
                if(items.Length > 0)
                { 
                    str.Append(items[0].ToCustomString());
                    str.Append(", ");
                }
                if(items.Length > 1)
                { 
                    str.Append(items[1].ToCustomString());
                    str.Append(", ");
                }
                if(items.Length > 2)
                { 
                    str.Append(items[2].ToCustomString());
                    str.Append(", ");
                }
                str.Append("\n");
            }

            return str.ToString();
        }

        /// <summary>
        /// Returns 1000000 for an undefined ID or missing cached data; otherwise it returns 666.
        /// </summary>
        public static int UpgradeCost(CardID cardID)
	    {
            if (cardID == CardID.Undefined) return 1000000;

            var cData = CardData.GetCachedCardData(cardID);
            if (cData == null) return 1000000;

            return 666;
	    }


	    /// <summary>
	    /// Cost is the star factor times the next level, clamped to 1-50: 3 stars at current level
	    /// 4 give 750 * 5 = 3750.
	    /// </summary>
	    public static int UpgradeCost(int stars, int currenctLevel)
	    {
            currenctLevel++;

            stars = MathHelper.Limit(stars, 1, 5);
            currenctLevel = MathHelper.Limit(currenctLevel, 1, 50);

            switch (stars)
            {
                case 1:		return BaseCostStars1 * currenctLevel;
                case 2:		return BaseCostStars2 * currenctLevel;
                case 3:		return BaseCostStars3 * currenctLevel;
                case 4:		return BaseCostStars4 * currenctLevel;
                // Stars are already clamped to 1-5, so default is reached only by 5.
                case 5:
                default:	return BaseCostStars5 * currenctLevel;	
            }

	    }


        /// <summary>
        /// Returns 1000000 for an undefined ID or missing cached data; otherwise it returns 1.
        /// </summary>
        public static int UpgradeTime(CardID cardID)
        {
            if (cardID == CardID.Undefined) return 1000000;

            var cData = CardData.GetCachedCardData(cardID);
            if (cData == null) return 1000000;

            return 1;
        }


        /// <summary>
        /// Time is the star factor times the next level, clamped like UpgradeCost: 1 star at
        /// current level 0 gives 10 * 1 = 10, and any current level of 49 or more uses 50.
        /// </summary>
        public static int UpgradeTime(int stars, int currenctLevel)
	    {
	        currenctLevel++;

            stars = MathHelper.Limit(stars, 1, 5);
            currenctLevel = MathHelper.Limit(currenctLevel, 1, 50);

            switch (stars)
            {
                case 1:		return BaseTimeStars1 * currenctLevel;
                case 2:		return BaseTimeStars2 * currenctLevel;
                case 3:		return BaseTimeStars3 * currenctLevel;
                case 4:		return BaseTimeStars4 * currenctLevel;
                case 5:
                default:	return BaseTimeStars5 * currenctLevel;	
            }
		}
	}
}
