/*
 * Shows one album stack of cards for a player origin. Start sets the localized origin name and
 * counts how many attached cards the cached card data marks as owned. The same cache gives the
 * upgrade total, and legendary cards that are not yet owned can be relinked on demand.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Utils.I2Utils;
using Assets.ScriptsNew.Data;
using Assets.ScriptsNew.Graphic.LeveledCards;
using Assets.ScriptsNew.Objects.LeveledCards;
using Assets.ScriptsNew.Objects.LeveledCards.Presets;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ScriptsNew.Screens.AlbumScreen
{
	public class AlbumCardsStack : MonoBehaviour
	{
		public PlayerOriginTag OriginTag;
		[Space(5)]
		public I2TermSelector OriginName;
		public Localize OriginText;

		public Text CardStats;

		public List<CardController> AttachedCards = new List<CardController>();

		// Use this for initialization
		void Start()
		{
			if (OriginText != null)
			{
				// OriginName must be set whenever OriginText is.
				OriginText.SetTerm(OriginName.Term);
			}

			UpdateCardsState();
		}

		// Update is called once per frame
		void Update()
		{
		
		}

		public void UpdateCardsState()
		{
			int numOwned = 0;
			for (int i = 0; i < AttachedCards.Count; i++)
			{
				// Each card is relinked before its ID is looked up in the cache.
				AttachedCards[i].LinkSelf();
				CardData data = CardData.GetCachedCardData(AttachedCards[i].LinkedCardID);
				if (data != null && data.Owned)
				{
					numOwned++;
				}
			}

			if (CardStats != null)
			{
				// For example, 3 owned of 5 attached cards shows "3/5".
				CardStats.text = numOwned + "/" + AttachedCards.Count;
			}
		}

		public int GetNumOfUpgrades()
		{
			int upgradeCount = 0;
			for (int i = 0; i < AttachedCards.Count; i++)
			{
				CardData data = CardData.GetCachedCardData(AttachedCards[i].LinkedCardID);
				if (data != null && data.Owned)
				{
					// Level 1 counts as no upgrades; owned cards at levels 1, 3 and 2 give 0+2+1 =
					// 3.
					upgradeCount += (data.Level - 1);
				}
			}

			return upgradeCount;
		}


		public void UpdateLegendaryCardStatus()
		{
			for (int i = 0; i < AttachedCards.Count; i++)
			{
				Card card = Card.GetCachedCard(AttachedCards[i].LinkedCardID);

				// Cards without a cached entry are skipped.
				if (card == null)
					continue;

				if (card.Definition.RarityTag == PlayerRarityTag.Legendary && !card.Data.Owned)
				{
					AttachedCards[i].LinkSelf();
				}
			}
		}

	}
}
