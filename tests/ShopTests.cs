/*
 * Drives the main menu through its shop with simulated clicks, drags and timed runs, then checks
 * screens, coin totals, saved player preferences, sprites and the input block flag. Most tests
 * start from OpenShop, which plays the menu, adds coins and opens one page of the shop. The fixed
 * Host.Run waits give each opening, tab switch or scroll time to finish before the checks run. The
 * purchase test turns on a static flag on YPurchaseBridge and turns it off again in a finally
 * block, so later tests never see it on.
 */
using System.Linq;
using UnityEngine;

public class ShopTests : MenuTest
{
    /// <summary>The menu with the shop open at a page and input free.</summary>
    private MenuScene OpenShop(string tab, int coins = 0)
    {
        Play();
        Menu.ShopManager.AddCoins(coins);
        Click("SceneCoins");
        // 3.5 s covers the shop opening. CoinsTab is the page the shop opens at, so only the other
        // tabs need a click and 2.5 s for the page switch.
        Host.Run(3.5f);
        if (tab != "CoinsTab")
        {
            Click(tab);
            Host.Run(2.5f);
        }
        return Menu;
    }

    [Fact]
    public void StoreModeShowsTheIconsWithTheirLinesAndHidesTheCharacterThenTogglesBack()
    {
        Play();
        var character = Menu.SceneHolder.CurrentScene.Character;
        var fence = Menu.FarmManager.FarmItems.First(i => i.Type == FarmItemType.Fence);
        var icon = fence.IconSpriteRenderer.transform;
        var start = icon.position;
        // The shop button toggles store mode. The first 1.5 s run lets the switch finish and the
        // second 1.5 s run lets the icons rise.
        Click("ShopButton");
        Host.Run(1.5f);

        Assert.Equal("Bear", Menu.FarmManager.ShopButtonSpriteRenderer.sprite.name);
        Assert.False(character.gameObject.activeSelf);
        Assert.False(GameObject.Find("BasketHolder") != null);
        Assert.False(Menu.SceneHolder.StartSceneButton.activeSelf);
        Assert.True(icon.gameObject.activeSelf);
        Assert.Equal("FenceIcon", fence.IconSpriteRenderer.sprite.name);
        Host.Run(1.5f);
        var line = icon.GetComponent<LineRenderer>();
        // Each icon's line starts 1 unit behind the icon's start position in z. Its far end sits
        // between 0.5 above the start and the icon's current height, and the icon itself ends 0.6
        // above where it began.
        Assert.Equal(start + new Vector3(0f, 0f, 1f), line.GetPosition(0));
        Assert.InRange(line.GetPosition(1).y, start.y + 0.5f, icon.position.y);
        Assert.Equal(start + new Vector3(0f, 0.6f, 0f), icon.position);
        Assert.False(GeneralSettings.IsBlockInput);

        // A second click undoes each of the changes checked above, given 3 s for the way back.
        Click("ShopButton");
        Host.Run(3f);
        Assert.Equal("Shop", Menu.FarmManager.ShopButtonSpriteRenderer.sprite.name);
        Assert.True(character.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("BasketHolder"));
        Assert.True(Menu.SceneHolder.StartSceneButton.activeSelf);
        Assert.False(icon.gameObject.activeSelf);
    }

    [Fact]
    public void TheShopOpensAtAPageScrollsAndSnapsToTheNearestPageAndCloses()
    {
        Play();
        Click("SceneCoins");
        Host.Run(3.5f);
        var shop = Menu.ShopManager;
        Assert.Equal("shop", Menu.Screen());
        // Contents holds three pages. The shop opens on the first page, and FarmTab shows the
        // third.
        Assert.Equal(new[] { true, false, false }, shop.Contents.Select(c => c.gameObject.activeSelf));
        Assert.False(GeneralSettings.IsBlockInput);

        Click("FarmTab");
        Host.Run(2.5f);
        Assert.Equal(new[] { false, false, true }, shop.Contents.Select(c => c.gameObject.activeSelf));

        Click("ShopRight");
        Host.Run(1f);
        // One page step moves the container 2.5 to the left. Two quick ShopLeft clicks from there
        // still end at 0, the first page.
        Assert.Equal(-2.5f, shop.Container.localPosition.x, 3);
        Click("ShopLeft");
        Click("ShopLeft");
        Host.Run(1f);
        Assert.Equal(0f, shop.Container.localPosition.x, 3);
        // Right then left at once: the later scroll replaces the earlier one.
        Click("ShopRight");
        Click("ShopLeft");
        Host.Run(1f);
        Click("ShopRight");
        Host.Run(1f);
        // Ending at -2.5 shows that the right-then-left pair left the container at 0.
        Assert.Equal(-2.5f, shop.Container.localPosition.x, 3);
        Click("ShopLeft");
        Host.Run(1f);

        var container = shop.Container.gameObject;
        // The container follows a 4.2 leftward drag, within 0.2. On release it snaps to the
        // nearest page: -4.2 / 2.5 = -1.68, which rounds to page -2, so the container ends at -5.
        Host.Drag(container, container.transform.position + new Vector3(-4.2f, 0f, 0f));
        Assert.InRange(shop.Container.localPosition.x, -4.4f, -4.2f);
        Host.Run(1f);
        Assert.Equal(-5f, shop.Container.localPosition.x, 3);

        Click("ShopClose");
        Host.Run(1.2f);
        Assert.False(shop.gameObject.activeSelf);
        Assert.Equal("menu", Menu.Screen());
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void BuyingAProductTakesItsCostAndOpensItsMiniGame()
    {
        OpenShop("ProductsTab", 10);
        Click("BuyApple");
        // The apple costs 3, taking the balance from 10 to 7. The new total is saved under Coins
        // at once, before any wait.
        Assert.Equal(7, Menu.ShopManager.CurrentCoins);
        Assert.Equal(7, PlayerPrefs.GetInt("Coins"));
        Host.Run(3f);

        Assert.Equal("Apple", Menu.Screen());
        Assert.Equal(ShopItemType.Apple, Menu.SceneHolder.CurrentScene.Type);
    }

    [Fact]
    public void AProductWithoutItsSceneIsLoggedAndLeavesInputFree()
    {
        OpenShop("ProductsTab", 10);
        // With the Wool scene removed, the lookup for it yields index -1. That failure is logged,
        // and input must not be left blocked.
        Menu.SceneHolder.Scenes.RemoveAll(s => s.Type == ShopItemType.Wool);
        Click("BuyWool");
        Host.Run(3f);
        Assert.Contains("Scene with -1 index not exist", Log.ToString());
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void ADecorationIsPaidOnceShowsItsVariantWithSparklesAndStaysAtTheNextStart()
    {
        OpenShop("FarmTab", 25);
        var fence = Menu.FarmManager.FarmItems.First(i => i.Type == FarmItemType.Fence);
        Click("BuyFence1");
        // Fence1 costs 10, taking the balance from 25 to 15. Buying writes a paid flag keyed by
        // item and price and stores 1 as the chosen Fence variant. It also swaps the sprite and
        // removes the price label, all before any wait.
        Assert.Equal(15, Menu.ShopManager.CurrentCoins);
        Assert.Equal(1, PlayerPrefs.GetInt("Shop_Fence_buymoney_10"));
        Assert.Equal(1, PlayerPrefs.GetInt("Fence"));
        Assert.Equal("Fence1", fence.SpriteRenderer.sprite.name);
        Assert.Null(GameObject.Find("BuyFence1Price"));
        Host.Run(1.1f);
        // After 1.1 s the sparkles copy exists and the MagicShort clip is on the first audio
        // source.
        Assert.NotNull(GameObject.Find("Sparkles(Clone)"));
        Assert.Equal("MagicShort", Source(0).clip.name);

        Host.Run(1f);
        // Choosing Fence0 and then Fence1 again takes 10 more, leaving 5. After the restart both
        // fence price labels are gone while House1 still shows its price, which fits Fence1 not
        // being charged a second time.
        Click("SceneCoins");
        Host.Run(3.5f);
        Click("FarmTab");
        Host.Run(2.5f);
        Click("BuyFence0");
        Host.Run(2.5f);
        Click("SceneCoins");
        Host.Run(3.5f);
        Click("FarmTab");
        Host.Run(2.5f);
        Click("BuyFence1");
        Assert.Equal(5, Menu.ShopManager.CurrentCoins);
        Assert.Equal("Fence1", fence.SpriteRenderer.sprite.name);

        // Restart and Start rebuild the menu, so the fence has to be looked up again. The sprite
        // still reads Fence1, which shows the choice was kept from the saved preferences.
        Restart();
        Start();
        fence = Menu.FarmManager.FarmItems.First(i => i.Type == FarmItemType.Fence);
        Assert.Equal("Fence1", fence.SpriteRenderer.sprite.name);
        Click("SceneCoins");
        Host.Run(3.5f);
        Click("FarmTab");
        Assert.Null(GameObject.Find("BuyFence1Price"));
        Assert.Null(GameObject.Find("BuyFence0Price"));
        Assert.NotNull(GameObject.Find("BuyHouse1Price"));
    }

    [Fact]
    public void WithoutEnoughCoinsTheBuyCoinsScreenOpensAndNothingIsTaken()
    {
        OpenShop("ProductsTab", 2);
        // Two coins do not cover the carrot. The buy coins screen opens, the balance stays at 2,
        // and the first mini-game scene stays inactive.
        Click("BuyCarrot");
        Host.Run(1.5f);

        Assert.Equal("buy coins", Menu.Screen());
        Assert.Equal(2, Menu.ShopManager.CurrentCoins);
        Assert.False(Menu.SceneHolder.Scenes[0].Scene.activeSelf);
    }

    [Fact]
    public void ARewardedAdGivesItsCoinsOnTheNextFrame()
    {
        OpenShop("CoinsTab");
        Host.Click(GameObject.Find("Coins5Ad"));
        // The click plays the coin sound right away, but the 5 coins are added and saved only
        // after one more frame.
        Assert.Equal(0, Menu.ShopManager.CurrentCoins);
        Assert.Equal("WhenBuyCoins", Source(0).clip.name);
        Host.Frame();
        Assert.Equal(5, Menu.ShopManager.CurrentCoins);
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void APurchaseGoesUnpaidUnlessTheBillingStandInIsSetToPay()
    {
        OpenShop("CoinsTab");
        // With IsPaying off, the purchase is logged as not paid and adds no coins.
        Click("Coins25");
        Host.Run(0.5f);
        Assert.Equal(0, Menu.ShopManager.CurrentCoins);
        Assert.Contains("not paid", Log.ToString());

        YPurchaseBridge.IsPaying = true;
        try
        {
            Click("Coins25");
            Host.Frame();
            Assert.Equal(25, Menu.ShopManager.CurrentCoins);
            Click("Coins100");
            Host.Frame();
            // 25 plus 100 gives 125.
            Assert.Equal(125, Menu.ShopManager.CurrentCoins);
        }
        finally
        {
            YPurchaseBridge.IsPaying = false;
        }
    }
}
