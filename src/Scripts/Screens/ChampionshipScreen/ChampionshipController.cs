using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.Screens.ChampionshipScreen
{
	public class ChampionshipController : PuppetBaseScreenController
	{
		/// <summary>
		/// The table stage play button game object
		/// </summary>
		[Space(10)]
		public GameObject TablePlayButtonGO;

		/// <summary>
		/// The table stage play button
		/// </summary>
		public Button TablePlayButton;

		/// <summary>
		/// The spider stage play button game object
		/// </summary>
		public GameObject SpiderPlayButtonGO;

		/// <summary>
		/// The spider stage play button
		/// </summary>
		public Button SpiderPlayButton;

		/// <summary>
		/// The table stage continue button game object
		/// </summary>
		public GameObject TableContinueButtonGO;

		/// <summary>
		/// The table stage continue button
		/// </summary>
		public Button TableContinueButton;

		/// <summary>
		/// The spider stage continue button game object
		/// </summary>
		public GameObject SpiderContinueButtonGO;

		/// <summary>
		/// The spider stage continue button
		/// </summary>
		public Button SpiderContinueButton;

		/// <summary>
		/// The play again button game object
		/// </summary>
		public GameObject PlayAgainButtonGO;

		/// <summary>
		/// The play again button
		/// </summary>
		public Button PlayAgainButton;

		/// <summary>
		/// The page scroller
		/// </summary>
		public HorizontalScrollSnap HorizontalScrollSnap;

		/// <summary>
		/// The groups page
		/// </summary>
		public GameObject GroupsPage;

		/// <summary>
		/// The championship table page
		/// </summary>
		public GameObject TablePage;

		/// <summary>
		/// The spider page
		/// </summary>
		public GameObject SpiderPage;

		/// <summary>
		/// The results page
		/// </summary>
		public GameObject ResultsPage;

		/// <summary>
		/// The reset league window setup
		/// </summary>
		public ConfirmationWndSetup ResetLeagueWndSetup;

		/// <summary>
		/// The play again window setup
		/// </summary>
		public ConfirmationWndSetup PlayAgainWndSetup;

		private CupGroupID newGroupID = CupGroupID.Undefined;

		private TeamID newTeamID = TeamID.Undefined;

		private void OnEnable()
		{
			Singleton<LeagueCup>.Instance.OnChangeSignal.AddListener(OnLeagueChange);
			// Applied at once so pages and buttons match the cup state already stored before any
			// change signal arrives.
			OnLeagueChange();

			TablePlayButton.onClick.AddListener(OnTablePlayClicked);
			SpiderPlayButton.onClick.AddListener(OnSpiderPlayClicked);
			TableContinueButton.onClick.AddListener(OnTableContinueClicked);
			SpiderContinueButton.onClick.AddListener(OnSpiderContinueClicked);
			PlayAgainButton.onClick.AddListener(OnPlayAgainClicked);
		}

		private void OnDisable()
		{
			if (Singleton<LeagueCup>.Instance != null)
			{
				Singleton<LeagueCup>.Instance.OnChangeSignal.RemoveListener(OnLeagueChange);
			}

			TablePlayButton.onClick.RemoveListener(OnTablePlayClicked);
			SpiderPlayButton.onClick.RemoveListener(OnSpiderPlayClicked);
			TableContinueButton.onClick.RemoveListener(OnTableContinueClicked);
			SpiderContinueButton.onClick.RemoveListener(OnSpiderContinueClicked);
			PlayAgainButton.onClick.RemoveListener(OnPlayAgainClicked);
		}

		public override void PrepareScreen(params object[] list)
		{
			base.PrepareScreen(list);
			// Restores the page saved before a match was started, so returning from a match lands
			// on the same page.
			HorizontalScrollSnap.GoToScreen(GlobalData.ApplicationData.LastChampionshipPage);
			HorizontalScrollSnap.UpdateLayout();
		}

		public void OnGroupAndTeamSelected(CupGroupID groupID, TeamID teamID)
		{
			//Only support intial creation if has no championship OR championship is on first round
			if (Singleton<LeagueCup>.Instance.State == LeagueCupState.Undefined || Singleton<LeagueCup>.Instance.State == LeagueCupState.TableStage && Singleton<LeagueCup>.Instance.TableSO.CurrentRound == 0)
			{
				// A new cup is created without confirmation only when no cup exists or the table
				// stage has not played a round yet; otherwise progress would be lost.
				CreateNewLeague(groupID, teamID);
			}
			else
			{
				// The choice is held until the confirmation window answers; both end states reset
				// it to Undefined.
				newGroupID = groupID;
				newTeamID = teamID;
				if (Singleton<LeagueCup>.Instance.State == LeagueCupState.LeagueEnded)
				{
					// An ended cup asks with the play-again text, a running one with the reset
					// text; both lead to the same handler.
					Singleton<WindowManager>.Instance.OpenWindow(WindowID.ConfirmationWindow, null, PlayAgainWndSetup, OnChangeTeamConfirmation);
				}
				else
				{
					Singleton<WindowManager>.Instance.OpenWindow(WindowID.ConfirmationWindow, null, ResetLeagueWndSetup, OnChangeTeamConfirmation);
				}
			}
		}

		private void OnChangeTeamConfirmation(WindowDetail windowDetail, object result)
		{
			// The window result is expected to be a bool; any other type throws here.
			var changeTeam = (bool)result;
			if (changeTeam)
			{
				CreateNewLeague(newGroupID, newTeamID);
			}

			newGroupID = CupGroupID.Undefined;
			newTeamID = TeamID.Undefined;
		}

		private void CreateNewLeague(CupGroupID groupID, TeamID teamID)
		{
			// Ignored when either ID is Undefined, such as a confirmation arriving after the
			// pending choice was cleared.
			if (groupID != CupGroupID.Undefined && teamID != TeamID.Undefined)
			{
				// Every cup is built from all eight groups; the chosen group and team only mark
				// the player's side.
				Singleton<LeagueCup>.Instance.CreateCup(new []{CupGroupID.GroupA, CupGroupID.GroupB, CupGroupID.GroupC, CupGroupID.GroupD, CupGroupID.GroupE, CupGroupID.GroupF, CupGroupID.GroupG, CupGroupID.GroupH}, groupID, teamID);				
			}
		}

		private void OnLeagueChange()
		{
			// Page count follows the stage: groups only, then table, knockout, results. Continue
			// buttons appear on stages already finished.
			if (Singleton<LeagueCup>.Instance.State == LeagueCupState.TableStage)
			{
				ShowPages(2);
				TablePlayButtonGO.SetActive(true);
				SpiderPlayButtonGO.SetActive(false);
				TableContinueButtonGO.SetActive(false);
				SpiderContinueButtonGO.SetActive(false);
			}
			else if (Singleton<LeagueCup>.Instance.State == LeagueCupState.SpiderStage)
			{
				ShowPages(3);
				TablePlayButtonGO.SetActive(false);
				SpiderPlayButtonGO.SetActive(true);
				TableContinueButtonGO.SetActive(true);
				SpiderContinueButtonGO.SetActive(false);
			}
			else if (Singleton<LeagueCup>.Instance.State == LeagueCupState.LeagueEnded)
			{
				ShowPages(4);
				TablePlayButtonGO.SetActive(false);
				SpiderPlayButtonGO.SetActive(false);
				TableContinueButtonGO.SetActive(true);
				SpiderContinueButtonGO.SetActive(true);
			}
			else if (Singleton<LeagueCup>.Instance.State == LeagueCupState.Undefined)
			{
				ShowPages(1);
				TablePlayButtonGO.SetActive(false);
				SpiderPlayButtonGO.SetActive(false);
				TableContinueButtonGO.SetActive(false);
				SpiderContinueButtonGO.SetActive(false);
			}
		}

		private void ShowPages(int nOfPages)
		{
			// Pages are enabled from first to last and disabled from last to first; only pages
			// whose state differs are toggled. Example: 3 shows groups, table and knockout and
			// hides results.
			HorizontalScrollSnap.MaxPages = nOfPages;

			if (nOfPages >= 1 && !GroupsPage.activeSelf)
			{
				GroupsPage.SetActive(true);
			}
			if (nOfPages >= 2 && !TablePage.activeSelf)
			{
				TablePage.SetActive(true);
			}
			if (nOfPages >= 3 && !SpiderPage.activeSelf)
			{
				SpiderPage.SetActive(true);
			}

			if (nOfPages >= 4 && !ResultsPage.activeSelf)
			{
				ResultsPage.SetActive(true);
			}

			if (nOfPages < 4 && ResultsPage.activeSelf)
			{
				ResultsPage.SetActive(false);
			}
			if (nOfPages < 3 && SpiderPage.activeSelf)
			{
				SpiderPage.SetActive(false);
			}
			if (nOfPages < 2 && TablePage.activeSelf)
			{
				TablePage.SetActive(false);
			}
			if (nOfPages < 1 && GroupsPage.activeSelf)
			{
				GroupsPage.SetActive(false);
			}
			// Relayout after toggling so the scroller sees the new page count.
			HorizontalScrollSnap.UpdateLayout();
		}

		private void OnTablePlayClicked()
		{
			//Store current page to restore it after playing
			GlobalData.ApplicationData.LastChampionshipPage = HorizontalScrollSnap.CurrentPage;
			GlobalData.ApplicationDS.Save();
			Singleton<WindowManager>.Instance.OpenWindow(WindowID.BeforeLevelChampionship, null, Singleton<LeagueCup>.Instance.GetCurrentMatchSettings());
		}

		private void OnSpiderPlayClicked()
		{
			//Store current page to restore it after playing
			GlobalData.ApplicationData.LastChampionshipPage = HorizontalScrollSnap.CurrentPage;
			GlobalData.ApplicationDS.Save();
			Singleton<WindowManager>.Instance.OpenWindow(WindowID.BeforeLevelChampionship, null,Singleton<LeagueCup>.Instance.GetCurrentMatchSettings());
		}

		private void OnTableContinueClicked()
		{
			// Moves one page forward; the stage rules above keep a later page active whenever this
			// button is shown.
			HorizontalScrollSnap.ChangePage(HorizontalScrollSnap.CurrentPage +1);
		}

		private void OnSpiderContinueClicked()
		{
			HorizontalScrollSnap.ChangePage(HorizontalScrollSnap.CurrentPage + 1);
		}

		private void OnPlayAgainClicked()
		{
			//Play again the latest team
			CreateNewLeague(Singleton<LeagueCup>.Instance.SelectedGroupID,Singleton<LeagueCup>.Instance.SelectedTeamID);

			// Jumps to the table page; a brand new cup starts in the table stage, which shows two
			// pages.
			HorizontalScrollSnap.GoToScreen(1);
		}
	}
}
