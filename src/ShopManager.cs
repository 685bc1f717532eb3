/*
 * Keeps the coin balance and, on every UpdateCoins, writes it to the PlayerPrefs key Coins and to
 * up to three text fields. BuyItem sends coin packs to a rewarded ad or an in-app purchase, whose
 * results add coins through End, and pays for other items with coins. Coroutines animate the shop
 * panel and a buy-coins screen. _isOpening, _isClosing and _isBuyCoinsScreenOpen refuse
 * overlapping transitions, and GameManager.BlockInput and UnblockInput wrap them. Buttons or a
 * ShopScroll drag move a page container in 2.5 unit steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyraTo;
using Enums = CyraTo.Enums;

public class ShopManager : MonoBehaviour
{
    public FarmManager FarmManager;
    public SceneHolder SceneHolder;
    public AnimationCurveBehaviour Shop;
    public Disolve Background;
    public Disolve BuyCoinsScreenBackground;
    public ShopScroll ShopScroll;

    public int CurrentCoins;
    public TextMesh CurrentCoinsText;
    public TextMesh MainSceneCoinsText;
    public UnityEngine.UI.Text CurrentCoinsTextUi;

    public List<Transform> Contents;
    public Transform Parent;
    private bool _isOpening = false;
    private bool _isClosing = false;

    [Header("Not used")]
    public Transform Container;
    private int _currentContentIndex = 0;
    public Transform _currentContent;
    private float _contentOffset = 2.5f;
    public UnityEngine.UI.Image[] Buttons;
    public Sprite ActiveButtonSprite;
    public Sprite ButtonSprite;

    public AnimationCurveBehaviour BuyCoinsScreen;
    private bool _isBuyCoinsScreenOpen = false;
    private Coroutine _moveCoroutine;

    private void Awake()
    {
        // This writes the serialized CurrentCoins to PlayerPrefs; this class never reads the Coins
        // key back.
        UpdateCoins();
    }

    private void Start()
    {
        if (ShopScroll != null)
        {
            ShopScroll.OnEndDragEvent.AddListener(OnEndDrag);
        }
    }

    public void UpdateCoins()
    {
        PlayerPrefs.SetInt("Coins", CurrentCoins);
        string text = string.Format("{0}", CurrentCoins);

        if (CurrentCoinsText)
        {
            CurrentCoinsText.text = text;
        }

        if (CurrentCoinsTextUi)
        {
            CurrentCoinsTextUi.text = text;
        }

        if (MainSceneCoinsText)
        {
            MainSceneCoinsText.text = text;
        }
    }

    public void ResetCoins()
    {
        CurrentCoins = 0;
        UpdateCoins();
    }

    public void BuyItem(ShopItem item)
    {
        ShopItemType type = item.Type;
        int cost = item.ItemCost;
        // The identifier's integer value. For coin items, 0 selects the rewarded ad; for permanent
        // items it is passed to FarmManager.SetItem.
        int param = (int)item.s_identifier;

        if (type == ShopItemType.Coin)
        {
            Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "WhenBuyCoins");

            if ((int)item.s_identifier == 0)//Rewarded
            {
                // The key string is the identifier, and the value string is ItemCost. OnRewarded
                // reads that value back from _data[2] as the coins to add, so an item costing 20
                // grants 20 coins after a completed ad.
                YManager.RewardShow(this.gameObject, "OnRewarded", ((int)item.s_identifier).ToString(), item.ItemCost.ToString());
            }
            else
            {
                YPurchaseBridge.BuyConsumable((int)item.s_identifier);
            }

            // Coin items return here, before the balance check, the _isClosing check and any
            // deduction.
            return;
        }

        // With 30 coins, an unbought item costing 50 opens the buy-coins screen and charges
        // nothing; with 60 coins, the same item leaves 10.
        if (type != ShopItemType.Coin && CurrentCoins < cost && !item.IsBought)
        {
            OpenBuyCoinsScreen();
            return;
        }

        // No purchase goes through while the shop is closing, including its slide-out to the
        // buy-coins screen.
        if (_isClosing)
        {
            return;
        }

        // Items already bought are not charged again, so pressing one applies it to the farm again
        // at no cost.
        if (!item.IsBought)
        {
            Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "WhenBuyCouns_MainSound");
            CurrentCoins -= cost;
        }

        switch (type)
        {
            // These types never call BuyPermanentItem, so they stay unbought and are charged on
            // every press before their scene opens.
            case ShopItemType.Carrot:
            case ShopItemType.Apple:
            case ShopItemType.Hay:
            case ShopItemType.Fish:
            case ShopItemType.Honey:
            case ShopItemType.Sunflower:
            case ShopItemType.Tomatoes:
            case ShopItemType.Milk:
            case ShopItemType.Eggs:
            case ShopItemType.Wool:
                SceneHolder.OpenScene(type);
                break;
            case ShopItemType.Fence:
                item.BuyPermanentItem();
                FarmManager.SetItem(FarmItemType.Fence, param);
                break;
            case ShopItemType.FarmHay:
                item.BuyPermanentItem();
                FarmManager.SetItem(FarmItemType.Hay, param);
                break;
            case ShopItemType.House:
                item.BuyPermanentItem();
                FarmManager.SetItem(FarmItemType.House, param);
                break;
            case ShopItemType.Road:
                item.BuyPermanentItem();
                FarmManager.SetItem(FarmItemType.Road, param);
                break;
            case ShopItemType.Background:
                item.BuyPermanentItem();
                FarmManager.SetItem(FarmItemType.Background, param);
                break;
        }

        UpdateCoins();
    }

    public void OnRewarded(object[] _data)
    {
        Debug.LogError("!!!!! OnRewarded");
        if (bool.Parse(_data[0].ToString())) //IsCompleted?
        {
            // _data[2] is the ItemCost text that BuyItem passed to RewardShow. bool.Parse and
            // int.Parse throw on text they cannot read.
            End(int.Parse(_data[2].ToString()));
        }
    }

    public void OnPurchases(Enums.BuyMoney _buyMoney)
    {
        Debug.LogError("!!!!! OnPurchases =" + _buyMoney);
        // buymoney_10, _25 and _50 give 10, 25 and 50 coins; any other value gives 100.
        int _count = (_buyMoney == Enums.BuyMoney.buymoney_10) ? 10 : (_buyMoney == Enums.BuyMoney.buymoney_25) ? 25 : (_buyMoney == Enums.BuyMoney.buymoney_50) ? 50 : 100;
        End(_count);
    }

    private void End(int _countMoney)
    {
        Debug.LogError("!!!!! End_FUNCTION = " + _countMoney);
        // The coin change and text updates are queued on UnityMainThreadDispatcher instead of run
        // inline, since Unity objects such as the text fields must be changed on the main thread.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            Debug.LogError("!!!!! End_FUNCTION = OKOKOK = " + _countMoney);
            CurrentCoins += _countMoney;
            UpdateCoins();
        });
    }

    public void ChangeContent(int index)
    {
        // An index past the end does nothing. A negative index still opens the shop but hides
        // every page, since no i equals it.
        if (Contents.Count <= index)
        {
            return;
        }

        // Open may return early when input is blocked or an open is already running, but the pages
        // are still switched below.
        Open();
        for (int i = 0; i < Contents.Count; i++)
        {
            Contents[i].gameObject.SetActive(index == i);
        }
    }

    public void AddCoins(int count)
    {
        CurrentCoins += count;
        UpdateCoins();
    }

    public void OpenWithDelay(float delay, int content)
    {
        StartCoroutine(_OpenWithDelay(delay, content));
    }

    public IEnumerator _OpenWithDelay(float delay, int content)
    {
        yield return new WaitForSeconds(delay);
        ChangeContent(content);
    }

    public void Open()
    {
        if (GeneralSettings.IsBlockInput)
        {
            return;
        }

        if (_isOpening)
        {
            return;
        }

        _isOpening = true;

        GameManager.BlockInput();
        Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "OpenMenuSound");
        UpdateCoins();
        CloseBuyCoinsScreen();
        Parent.gameObject.SetActive(true);
        StartCoroutine(_Open());
    }

    private IEnumerator _Open()
    {
        Shop.Duration = 1;
        Shop.StartAnimate();
        Background.Invert = true;
        Background.IsInvertReset = false;
        Background.ResetToDefault();

        // The dissolve starts once the 1 second panel animation ends. _isOpening clears then, and
        // input unblocks a second later, about 2 seconds after Open.
        yield return new WaitForSeconds(1f);
        Background.StartDisolve();
        _isOpening = false;
        yield return new WaitForSeconds(1f);
        GameManager.UnblockInput();
    }

    private IEnumerator _Close(bool isDisable = true)
    {
        // Takes about 1.1 seconds. The background dissolves at once, and after 0.5 seconds the
        // panel reverts over 0.5 seconds. After 0.6 more seconds the flag and input are released.
        // With isDisable false, Parent stays active.
        Background.Invert = false;
        Background.IsInvertReset = false;
        Background.ResetToDefault();
        Background.StartDisolve();

        yield return new WaitForSeconds(0.5f);

        Shop.Duration = 0.5f;
        Shop.Revert();

        yield return new WaitForSeconds(0.6f);
        if (isDisable)
        {
            Parent.gameObject.SetActive(false);
        }

        _isClosing = false;
        GameManager.UnblockInput();
    }

    public void OpenBuyCoinsScreen()
    {
        if (_isBuyCoinsScreenOpen)
        {
            return;
        }

        StartCoroutine(_OpenBuyCoinsScreen());
    }

    public void CloseBuyCoinsScreen()
    {
        if (!_isBuyCoinsScreenOpen)
        {
            return;
        }

        StartCoroutine(_CloseBuyCoinsScreen());
    }

    private IEnumerator _OpenBuyCoinsScreen()
    {
        Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "OpenMenuSound");
        GameManager.BlockInput();
        _isBuyCoinsScreenOpen = true;
        // _isClosing is set before _Close(false) starts, so BuyItem and Close are refused until
        // _Close clears it about 1.1 seconds later. Meanwhile the shop panel slides away, and
        // Parent stays active under the buy-coins screen.
        _isClosing = true;
        StartCoroutine(_Close(false));
        BuyCoinsScreen.StartAnimate();
        BuyCoinsScreenBackground.Invert = true;
        BuyCoinsScreenBackground.IsInvertReset = false;
        BuyCoinsScreenBackground.ResetToDefault();

        yield return new WaitForSeconds(1f);
        BuyCoinsScreenBackground.StartDisolve();
        GameManager.UnblockInput();
    }

    private IEnumerator _CloseBuyCoinsScreen()
    {
        Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "CloseMenuSound");
        // Cleared at once, so another CloseBuyCoinsScreen during this animation does nothing.
        _isBuyCoinsScreenOpen = false;
        BuyCoinsScreenBackground.Invert = false;
        BuyCoinsScreenBackground.IsInvertReset = false;
        BuyCoinsScreenBackground.ResetToDefault();
        BuyCoinsScreenBackground.StartDisolve();

        yield return new WaitForSeconds(0.5f);
        BuyCoinsScreen.Revert();

        yield return new WaitForSeconds(1.1f);
        GameManager.UnblockInput();
    }

    public void Close()
    {
        if (GeneralSettings.IsBlockInput)
        {
            return;
        }

        if (_isClosing)
        {
            return;
        }

        GameManager.BlockInput();
        _isClosing = true;
        Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "CloseMenuSound");
        StartCoroutine(_Close());
    }

    public void ChangeScroll(int index)
    {

    }

    public void ChangeItem(int index)
    {

    }

    private void CheckPosition()
    {
        if (SceneHolder.IsMenuScene)
        {
            Shop.Origin.x = 3.55f;
            Shop.Target.x = 3.55f;
        }
        else
        {
            Shop.Origin.x = 0;
            Shop.Target.x = 0;
        }
    }

    public void MoveRight()
    {
        _currentContentIndex++;
        MoveByIndex(_currentContentIndex);
    }

    public void MoveLeft()
    {
        _currentContentIndex--;
        MoveByIndex(_currentContentIndex);
    }

    private void OnEndDrag()
    {
        // Rounds the container's x to the nearest page. An x of -6.0 gives -2.4, which rounds to
        // -2, so the index is 2 and the target x is -5.0. Convert.ToInt32 rounds halves to even,
        // so an x of -3.75 (-1.5) also gives index 2.
        _currentContentIndex = Convert.ToInt32(Container.localPosition.x / 2.5f) * -1;
        MoveByIndex(_currentContentIndex);
    }

    /// <summary>
    /// Clamps _currentContentIndex to the valid page range and scrolls the container to that page's
    /// offset, in place of a scroll still running.
    /// </summary>
    private void MoveByIndex(int index)
    {
        if (_currentContentIndex < 0)
        {
            _currentContentIndex = 0;
        }

        if (_currentContentIndex >= Contents.Count)
        {
            _currentContentIndex = Contents.Count - 1;
        }

        if (_moveCoroutine != null)
        {
            StopCoroutine(_moveCoroutine);
        }

        // The target x is -2.5 times the page index, e.g. -7.5 for page 3. With an empty Contents
        // list the index ends at -1, so the target x is 2.5.
        _moveCoroutine = StartCoroutine(MoveToPosition(new Vector3(-1 * _contentOffset * _currentContentIndex, Container.localPosition.y, Container.localPosition.z)));
    }

    private IEnumerator MoveToPosition(Vector3 destination)
    {
        Vector3 currentPosition = Container.localPosition;
        // Moves at most 10 units per second of frame time. The snap test uses the position from
        // before this step, within 0.1 units.
        Vector3 newPosition = Vector3.MoveTowards(currentPosition, destination, Time.deltaTime * 10);
        Container.localPosition = newPosition;

        if (Vector3.Distance(currentPosition, destination) < 0.1f)
        {
            Container.localPosition = destination;
            yield break;
        }

        yield return new WaitForSeconds(Time.deltaTime);
        yield return MoveToPosition(destination);
    }
}
