using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Pref key of the attack upgrade level for skin 0. Other abilities and skins use the same
	/// pattern with their own type name and skin index, as the keys below show.
	/// </summary>
	const string AttackLevelKey = "Ability_AttackAbility_skin0_level";

	static ShopController Shop => ShopController.Instance;
	/// <summary>
	/// Passing true includes inactive children, so rows on hidden tabs are found too.
	/// </summary>
	static T[] InShop<T>() where T : Component => Shop.GetComponentsInChildren<T>(true);
	static UpgradableAbility Row<T>() where T : Ability => InShop<UpgradableAbility>().First(r => r.ability is T);
	/// <summary>
	/// Calls the listeners directly. No pointer event is sent and interactable is not checked.
	/// </summary>
	static void Press(GameObject button) => button.GetComponent<Button>().onClick.Invoke();
	static int Coins => GameManager.Instance.Money;

	/// <summary>
	/// Quits with a save and reopens the menu, so whatever is read afterwards must come from saved
	/// PlayerPrefs.
	/// </summary>
	void Reload()
	{
		Restart();
		LoadMenu();
	}

	[Fact]
	public void M1_ShopOpensWithMannequins()
	{
		LoadMenu();
		var items = InShop<ShopItem>();
		Assert.Equal(6, items.Length);
		foreach (var item in items)
		{
			// Each of the six items renders its own mannequin into one texture, and that same
			// texture is the camera's target and the skin image's texture.
			Assert.NotNull(item.mannequin.texture);
			Assert.Same(item.mannequin.texture, item.skinImage.texture);
			Assert.Same(item.mannequin.texture, item.camera.targetTexture);
			Assert.All(item.mannequin.GetComponentsInChildren<Ability>(true), a => Assert.IsAssignableFrom<CustomizeAbillity>(a));
			Assert.Empty(item.mannequin.GetComponentsInChildren<Collider>(true));
		}
		Assert.Equal(6, items.Select(i => i.mannequin).Distinct().Count());
		Assert.True(Shop.tabs[0].panel.gameObject.activeSelf);
		Assert.False(Shop.tabs[1].panel.gameObject.activeSelf);
		var first = items[0];
		// SetAnimation must pass both the bool and the trigger to the mannequin's animator when
		// their flags are set.
		first.setAnimationBool = true;
		first.animationBoolToSet = "dead";
		first.setAnimationTrigger = true;
		first.animationTriggerToSet = "jump";
		first.SetAnimation();
		Assert.True(first.mannequin.animator.GetBool("dead"));
		Assert.Contains("jump", first.mannequin.animator.triggersSet);
	}

	[Fact]
	public void M2_UpgradeInTheMenuAndBuyInTheWorld()
	{
		LoadMenu();
		GameManager.Instance.AddMoney(600);
		var row = Row<AttackAbility>();
		Press(row.buyButton);
		var attack = (AttackAbility)row.ability;
		// 600 minus the level-0 price of 100 leaves 500.
		Assert.Equal(500, Coins);
		Assert.Equal(1, attack.level);
		Assert.Equal(attack.perLevelDamage[1], attack.damage);
		// One level out of the top level 4 fills a quarter of the bar, and the next price, 200, is
		// double the first.
		Assert.Equal(0.25f, row.bar.fillImage.fillAmount);
		Assert.Equal("200", row.priceText.text);
		Assert.Equal(1, PlayerPrefs.GetInt(AttackLevelKey));
		// The upgrade also counts one "upgrade" show and logs one Upgrade event that maps the
		// ability's name to the new level.
		Assert.Equal(1, GBNHZshow.Instance.ShowCount("upgrade"));
		var upgrade = Assert.Single(Analytics.Flurry.Events, e => e.name == "Upgrade");
		Assert.Equal("1", upgrade.parameters[attack.name]);

		// The world's shop applies the saved levels and its upgrades at once; a paid ability is locked there until bought.
		LoadWorld();
		Assert.Equal(15, A<AttackAbility>().damage);
		// Coins carry over from the menu. Health level 1 costs 100 (500 to 400) and raises both
		// the maximum and the current value to 120.
		Press(Row<Health>().buyButton);
		Assert.Equal((120, 120), (A<Health>().maxValue, A<Health>().Value));
		var fly = PaidRow<FlyAbility>();
		Assert.Same(A<FlyAbility>(), fly.ability);
		// With 400 coins, Fly's price is out of reach: nothing is paid, the buy button stays, and
		// the HUD's Fly button leaves the ability inactive.
		Press(fly.buyButton);
		Assert.Equal(400, Coins);
		Assert.False(fly.bought);
		Assert.True(fly.buyButton.activeSelf);
		Scenes.Hud.Button("Fly").onClick.Invoke();
		Assert.False(A<FlyAbility>().active);
		GameManager.Instance.AddMoney(100);
		// Adding 100 makes 500, exactly Fly's price. Buying spends it all, hides the button and
		// the price, and saves the bought key for skin 0.
		Press(fly.buyButton);
		Assert.Equal(0, Coins);
		Assert.False(fly.buyButton.activeSelf);
		Assert.False(fly.priceText.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Ability_FlyAbility_skin0_bought"));
		Scenes.Hud.Button("Fly").onClick.Invoke();
		Assert.True(A<FlyAbility>().active);
	}

	[Fact]
	public void M3_SkinBoughtAndSelectedWithItsLevelsAndLocks()
	{
		// Attack level 2 and a bought Fly are saved for skin 0 only, before the menu opens.
		PlayerPrefs.SetInt(AttackLevelKey, 2);
		PlayerPrefs.SetInt("Ability_FlyAbility_skin0_bought", 1);
		bool FlyLocked() => PaidRow<FlyAbility>().ability.deactivators.Contains(AbilitiesShop.Instance);
		LoadMenu();
		GameManager.Instance.AddMoney(600);
		Press(GameObject.Find("SkinsTab"));
		var wolf = InShop<SkinShopItem>()[1];
		Assert.Equal("500", wolf.priceText.text);
		Assert.False(wolf.stateText.gameObject.activeSelf);
		// Pressing an unbought skin with enough coins buys and selects it, so 600 minus its price
		// of 500 leaves 100.
		Press(wolf.gameObject);
		Assert.Equal(100, Coins);
		Assert.True(wolf.stateText.gameObject.activeSelf);
		Assert.Equal(1, SkinsShop.Instance.selectedSkin);
		Press(GameObject.Find("AbilitiesTab"));
		// Skin 1 has no saved level or purchase, so attack reads level 0 and Fly is locked again.
		Assert.Equal(0, Row<AttackAbility>().ability.level);
		Assert.True(FlyLocked());
		Reload();
		// The selected skin and its bought state survive the restart. Switching back to skin 0
		// restores its level 2 and unlocks Fly without any refund of coins.
		Assert.Equal(1, SkinsShop.Instance.selectedSkin);
		Assert.True(InShop<SkinShopItem>()[1].stateText.gameObject.activeSelf);
		Press(GameObject.Find("SkinsTab"));
		Press(InShop<SkinShopItem>()[0].gameObject);
		Press(GameObject.Find("AbilitiesTab"));
		Assert.Equal(0, SkinsShop.Instance.selectedSkin);
		Assert.Equal(2, Row<AttackAbility>().ability.level);
		Assert.False(FlyLocked());
		Assert.Equal(100, Coins);
	}

	[Fact]
	public void M4_AgesTabShowsEachAge()
	{
		LoadMenu();
		var items = InShop<AgesShopItem>();
		Assert.Equal(new[] { "Child", "Adult", "Ghost" }, items.Select(i => i.ageName.text));
		Assert.Equal(new[] { "Child", "Adult", "Ghost" }, items.Select(i => i.ageAbility.currentAge.name));
		// The child mannequin is scaled to 0.7, while the adult and ghost keep scale 1.
		Assert.Equal(new[] { 0.7f, 1f, 1f }, items.Select(i => i.mannequin.transform.localScale.x));
	}

	[Fact]
	public void M5_PaidTabBoughtOnItsScreen()
	{
		LoadMenu();
		GameManager.Instance.AddMoney(500);
		Press(GameObject.Find("SkinsTab"));
		// Selecting a tab shows only its panel and swaps the active and inactive sprites between
		// the tab buttons.
		Assert.True(Shop.tabs[1].panel.gameObject.activeSelf);
		Assert.False(Shop.tabs[0].panel.gameObject.activeSelf);
		Assert.Same(Shop.activeTabSprite, Shop.tabs[1].button.sprite);
		Assert.Same(Shop.inactiveTabSprite, Shop.tabs[0].button.sprite);
		// The ages tab (index 2) is paid. Selecting it opens the buy screen at price 300, and
		// buying closes the screen, leaves 200 of the 500 coins and keeps the tab selected.
		Press(GameObject.Find("AgesTab"));
		var screen = Shop.buyTabScreen;
		Assert.True(screen.gameObject.activeSelf);
		Assert.Equal("300", screen.priceText.text);
		Press(screen.transform.Find("Buy").gameObject);
		Assert.False(screen.gameObject.activeSelf);
		Assert.Equal(200, Coins);
		Assert.Equal(2, Shop.selectedTab);
		Assert.True(InShop<PaidTab>()[0].bought);
	}

	[Fact]
	public void M6_CustomizeMeshAndMaterialWithAgeSkin()
	{
		LoadMenu();
		var items = InShop<AgesShopItem>();
		var child = items[0].mannequin;
		// SetCustom(1) leaves only the second mesh active.
		child.GetAbility<CustomizeMeshAbillity>().SetCustom(1);
		Assert.Equal(new[] { false, true }, child.GetAbility<CustomizeMeshAbillity>().meshes.Select(m => m.activeSelf));
		var material = child.GetAbility<CustomizeMaterialAbility>();
		material.SetCustom(1);
		// Every renderer of the mannequin then holds the chosen material object itself as its
		// shared material.
		Assert.All(child.GetComponentsInChildren<Renderer>(true), r => Assert.Same(material.materials[1], r.sharedMaterial));
		var ghost = items[2].mannequin;
		ghost.GetAbility<CustomizeMaterialAbility>().SetCustom(1);
		// With skin 1 chosen, each of the ghost mannequin's renderers carries a material named
		// GhostSkin.
		Assert.All(ghost.GetComponentsInChildren<Renderer>(true), r => Assert.Equal("GhostSkin", r.sharedMaterial.name));
		// Customizing a mannequin must leave the player's renderers on their own materials.
		Assert.DoesNotContain(Player.Instance.GetComponentsInChildren<Renderer>(true), r => r.sharedMaterial == material.materials[1]);
	}

	[Fact]
	public void M7_SettingsLoadSavedVolumesAndTimeRuns()
	{
		PlayerPrefs.SetFloat("soundVolume", 0.3f);
		PlayerPrefs.SetFloat("musicVolume", 0.6f);
		// Time is stopped before loading, so the check below shows that the menu sets timeScale
		// back to 1.
		Time.timeScale = 0;
		LoadMenu();
		var settings = SettingsManager.Instance;
		Assert.Equal(0.3f, settings.soundSlider.value);
		Assert.Equal(0.6f, settings.musicSlider.value);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void M8_LoadingTextCyclesDots()
	{
		LoadMenu();
		var text = GameObject.Find("Loading").GetComponent<Text>();
		// Each check falls 0.1 s past a whole second: one dot at 1.1 s, three at 3.1 s, and none
		// again at 4.1 s.
		EngineHost.Run(1.1f);
		Assert.Equal("Loading.", text.text);
		EngineHost.Run(2);
		Assert.Equal("Loading...", text.text);
		EngineHost.Run(1);
		Assert.Equal("Loading", text.text);
	}

	[Fact]
	public void M9_PlayLoadsWorldAndExitWrapsToMenu()
	{
		LoadMenu();
		Press(GameObject.Find("Play"));
		// The step is needed because a scene load takes effect only at the end of the frame.
		EngineHost.Step();
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(Object.FindObjectOfType<BotManager>());
		Scenes.FinishTutorial();
		Press(GameObject.Find("Exit"));
		EngineHost.Step();
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(Object.FindObjectOfType<ShopController>());
	}

	[Fact]
	public void M10_AbilitiesInertInMenu()
	{
		LoadMenu();
		var player = Player.Instance;
		// A full forward axis held for a second must not move the menu's player.
		CrossPlatformInputManager.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		Assert.All(player.abilities, a => Assert.True(a.inMenu && !a.active));
		Assert.All(player.abilities, a => Assert.Contains(player, a.deactivators));
		Assert.Equal(Vector3.zero, player.transform.position);
		var health = player.GetAbility<Health>();
		// Lowering health in the menu has no effect, so the value reads back as the maximum.
		health.Value = 1;
		Assert.Equal(health.maxValue, health.Value);
	}

	[Theory]
	[InlineData(99, 0)]
	[InlineData(10000, 4)]
	public void UpgradeWithTooFewCoinsOrAtTopChangesNothing(int coins, int level)
	{
		// The case of 99 coins at level 0 is one short of the 100 price. The case of level 4 is
		// the top, where even 10000 coins buy nothing and the buy button is hidden.
		PlayerPrefs.SetInt(AttackLevelKey, level);
		LoadMenu();
		GameManager.Instance.AddMoney(coins);
		var row = Row<AttackAbility>();
		row.Upgrade();
		Assert.Equal(coins, Coins);
		Assert.Equal(level, row.ability.level);
		Assert.Equal(level, PlayerPrefs.GetInt(AttackLevelKey));
		Assert.Equal(0, GBNHZshow.Instance.ShowCount("upgrade"));
		Assert.Equal(level < 4, row.buyButton.activeSelf);
	}

	[Fact]
	public void UpgradePaysThePriceOfTheCurrentLevel()
	{
		// Level 2 gives 140 maximum health, which is 100 plus 20 per level. Upgrading pays that
		// level's price of 400, leaving 600, and the next price reads 800.
		PlayerPrefs.SetInt("Ability_Health_skin0_level", 2);
		LoadMenu();
		GameManager.Instance.AddMoney(1000);
		var row = Row<Health>();
		var health = (Health)row.ability;
		Assert.Equal(140, health.maxValue);
		row.Upgrade();
		Assert.Equal(600, Coins);
		Assert.Equal(3, health.level);
		Assert.Equal(160, health.maxValue);
		Assert.Equal(0.75f, row.bar.fillImage.fillAmount);
		Assert.Equal("800", row.priceText.text);
	}

	[Fact]
	public void LevelsKeptPerSkinAfterRestart()
	{
		// Skin 1 starts bought, so selecting it later costs nothing.
		PlayerPrefs.SetInt("Skin_1_bought", 1);
		LoadMenu();
		GameManager.Instance.AddMoney(1000);
		Row<AttackAbility>().Upgrade();
		Reload();
		Assert.Equal(1, Row<AttackAbility>().ability.level);
		Assert.Equal(0.25f, Row<AttackAbility>().bar.fillImage.fillAmount);
		// Selecting the bought skin 1 switches the rows to its own levels, which start at 0.
		InShop<SkinShopItem>()[1].Select();
		Shop.SelectTab(0);
		Assert.Equal(0, Row<AttackAbility>().ability.level);
		Row<AttackAbility>().Upgrade();
		Row<AttackAbility>().Upgrade();
		// After the restart, skin 1 stays selected at its level 2, while skin 0's key still holds
		// 1.
		Reload();
		Assert.Equal(2, Row<AttackAbility>().ability.level);
		Assert.Equal(1, PlayerPrefs.GetInt(AttackLevelKey));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BuyableAbilityDeactivatedUntilBought(bool bought)
	{
		// Fly is locked with AbilitiesShop as a deactivator exactly when its bought key is 0.
		PlayerPrefs.SetInt("Ability_FlyAbility_skin0_bought", bought ? 1 : 0);
		LoadMenu();
		var row = PaidRow<FlyAbility>();
		Assert.Equal(bought, row.bought);
		Assert.Equal(!bought, row.ability.deactivators.Contains(AbilitiesShop.Instance));
	}

	[Fact]
	public void SkinWithTooFewCoinsStaysUnbought()
	{
		LoadMenu();
		GameManager.Instance.AddMoney(499);
		// Two selects with 499 coins, one short of 500, neither buy nor select skin 1, and its key
		// is never written.
		InShop<SkinShopItem>()[1].Select();
		InShop<SkinShopItem>()[1].Select();
		Assert.Equal(499, Coins);
		Assert.False(SkinsShop.Instance.skins[1].bought);
		Assert.Equal(0, SkinsShop.Instance.selectedSkin);
		Assert.False(InShop<SkinShopItem>()[1].stateText.gameObject.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("Skin_1_bought"));
	}

	[Fact]
	public void BuyTabScreenClosedGoesBackToPreviousTab()
	{
		LoadMenu();
		Shop.SelectTab(1);
		// Going from tab 1 to the paid tab 2 and closing its screen returns to tab 1, with only
		// its panel shown.
		Shop.SelectTab(2);
		Press(Shop.buyTabScreen.transform.Find("Close").gameObject);
		Assert.False(Shop.buyTabScreen.gameObject.activeSelf);
		Assert.Equal(1, Shop.selectedTab);
		Assert.True(Shop.tabs[1].panel.gameObject.activeSelf);
		Assert.False(Shop.tabs[2].panel.gameObject.activeSelf);
	}

	[Fact]
	public void BuyTabWithTooFewCoinsKeepsScreen()
	{
		LoadMenu();
		GameManager.Instance.AddMoney(299);
		Shop.SelectTab(2);
		// Buying with 299 coins against a price of 300 leaves the screen open and the tab
		// unbought.
		Shop.buyTabScreen.Buy();
		Assert.True(Shop.buyTabScreen.gameObject.activeSelf);
		Assert.False(InShop<PaidTab>()[0].bought);
		Assert.Equal(299, Coins);
	}

	[Fact]
	public void BoughtPaidTabOpensWithoutScreenAfterRestart()
	{
		LoadMenu();
		GameManager.Instance.AddMoney(300);
		Shop.SelectTab(2);
		// The tab bought for exactly 300 is saved, so after the restart selecting it opens it
		// directly without the screen.
		Shop.buyTabScreen.Buy();
		Reload();
		Shop.SelectTab(2);
		Assert.False(Shop.buyTabScreen.gameObject.activeSelf);
		Assert.Equal(2, Shop.selectedTab);
		Assert.Equal(0, Coins);
	}
}
