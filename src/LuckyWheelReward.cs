/*
 * Shows one lucky wheel reward and pays it out when the player claims it. SetUp stores the tile,
 * hides every reward view, then shows the matching icon with its count, or picks a card of the
 * given rarity. A claim adds currency or cards, or hands the spin count to the stored callback,
 * then hides the window. A completed rewarded video with doubleRewardID doubles the count before
 * claiming. SetUp must run before any claim, because claims read _reward, card and the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Data;
using Assets.Scripts.Mobile;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Windows.LuckyWheel;
using Assets.Scripts.Core;

public class LuckyWheelReward : MonoBehaviour
{
    public Button VidoeClaim;
    public Button Claim;

    public GameObject Coin;
    public Text CoinText;
    public GameObject Diamond;
    public Text DiamondText;
    public GameObject Shield;
    public Text ShieldText;
    public GameObject Brick;
    public Text BrickText;
    public GameObject Spin;
    public Text SpinText;
    public GameObject Card;
    public RewardedCardController CardController;

    public delegate void OnClaim(int spins);
    protected OnClaim OnClaimCallback;
    /// <summary>
    /// Set by SetUp; claims read its kind and count, and doubling changes the count in place.
    /// </summary>
    private WheelTileInfo _reward;
    /// <summary>
    /// Picked in WinCard, so the card shown is the same card later added on claim.
    /// </summary>
    private CardID card;
    /// <summary>
    /// Passed to the video call and compared in OnVideoCompleted, so only videos started here
    /// double this reward.
    /// </summary>
    public string doubleRewardID = "doubleReward";

    public void SetUp(WheelTileInfo reward, OnClaim callback)
    {
        _reward = reward;
        // Hides views left visible by an earlier SetUp when the same window is reused for a new
        // tile.
        Clear();
        switch (reward.reward)
        {
            case WheelCurrenci.coin:
                Show(Coin, CoinText);
                break;
            case WheelCurrenci.diamond:
                Show(Diamond, DiamondText);
                break;
            case WheelCurrenci.brick:
                Show(Brick, BrickText);
                break;
            case WheelCurrenci.sheild:
                Show(Shield, ShieldText);
                break;
            case WheelCurrenci.spin:
                Show(Spin, SpinText);
                break;
            case WheelCurrenci.rarecard:
                WinCard(PlayerRarityTag.Rare);
                break;
            case WheelCurrenci.commoncard:
                WinCard(PlayerRarityTag.Common);
                break;
            default:
                break;
        }
        // Invoked by CloseWindow with the spin count, or 0 for other rewards.
        OnClaimCallback = callback;
    }

    private void WinCard(PlayerRarityTag cardRarirty)
    {
        card = CardUtils.GetCardWithRarity(cardRarirty, false);
        Card.SetActive(true);
        CardController.LinkCard(card);
        // The count shown for a card is the number of copies that a claim adds.
        CardController.SetNumOfRewardedCards(_reward.count);
        CardController.SetProgressBar();
    }

    private void Clear()
    {
        Coin.SetActive(false);
        Diamond.SetActive(false);
        Shield.SetActive(false);
        Brick.SetActive(false);
        Spin.SetActive(false);
        Card.SetActive(false);
    }

    void OnEnable()
    {
        this.Claim.onClick.AddListener(OnClaimClick);
        this.VidoeClaim.onClick.AddListener(OnVideoClaimClick);
        // Read once when the window is enabled and not refreshed by the code here.
        VidoeClaim.interactable = MobileManager.Instance.IsRewardedVideoReady;

        if (MobileManager.Instance != null)
        {
            // Removed again in OnDisable, so a hidden window ignores video results.
            MobileManager.Instance.OnRewardedVideoCompletedSignal.AddListener(OnVideoCompleted);
        }
    }

    void OnDisable()
    {
        this.Claim.onClick.RemoveListener(OnClaimClick);
        this.VidoeClaim.onClick.RemoveListener(OnVideoClaimClick);

        if (MobileManager.Instance != null)
        {
            MobileManager.Instance.OnRewardedVideoCompletedSignal.RemoveListener(OnVideoCompleted);
        }
    }

    void OnVideoClaimClick()
    {
        SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
        if (MobileManager.Instance.IsRewardedVideoReady)
        {
            MobileManager.Instance.ShowRewardedVideoIfReady(doubleRewardID);
        }
    }

    void OnVideoCompleted(string locationID, bool completed)
    {
        if (locationID == doubleRewardID && completed)
        {
            // For example, a count of 50 becomes 100, and the normal claim then pays 100.
            _reward.count *= 2;
            OnClaimClick();
        }
    }

    /// <summary>
    /// Adds a context-menu entry in the Inspector that doubles and claims without showing a video.
    /// </summary>
    [ContextMenu("double")]
    void DebugDoublePrice()
    {
        _reward.count *= 2;
        OnClaimClick();
    }

    void OnClaimClick()
    {
        SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

        var currency = LuckyWheelController.GetCurrencyIDfromWheelCurrenci(_reward.reward);

        // Currency rewards are claimed first; cards and spins reach the checks below only when the
        // mapping returns Undefined for them.
        if (currency != CurrencyID.Undefined)
        {
            var reward = new CurrencyAmount(currency, _reward.count);
            Currency.Instance.AddCurrency(reward);
            CloseWindow();
            return;
        }

        if (_reward.reward == WheelCurrenci.commoncard || _reward.reward == WheelCurrenci.rarecard)
        {
            CardUtils.AddCards(card, _reward.count);
            CloseWindow();
            return;
        }

        // Spins are not added here; with a count of 3 the callback receives 3 and the caller
        // applies them.
        if (_reward.reward == WheelCurrenci.spin)
        {
            CloseWindow(_reward.count);
            return;
        }
    }

    /// <summary>
    /// Currency and card claims leave the default of 0, so the callback receives 0 for them.
    /// </summary>
    void CloseWindow(int spins = 0 )
    {
        OnClaimCallback(spins);
        // Deactivating runs OnDisable, which removes the button and video listeners.
        this.gameObject.SetActive(false);
    }

    void Show(GameObject show, Text text)
    {
        show.SetActive(true);
        text.text = _reward.count.ToString();
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
