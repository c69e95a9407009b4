/*
 * Match display for the league bracket that takes its bracket data from the league singleton, or
 * null when no league instance exists.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider;
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider.Display;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League.Display
{
    public class LeagueSpiderMatchDisplay : SpiderMatchDisplay
    {
        protected override SpiderSO GetSpiderSO()
        {
            if (Singleton<LeagueCup>.Instance == null)
            {
                return null;
            }

            return Singleton<LeagueCup>.Instance.SpiderSO;
        }
    }
}
