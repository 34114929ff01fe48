/*
 * Shop panel where the player raises the levels of upgradable abilities and unlocks paid ones,
 * keeping progress separately for each skin in PlayerPrefs. Initialize collects the child
 * UpgradableAbility and BuyableAbility components, can overwrite their names and prices from a
 * cloud sheet named after the game object, gives each its shop and index, then loads the saved
 * state for the skin selected in SkinsShop. Upgrade and Buy charge coins through
 * GameManager.Instance.Buy, change the ability, save every key, and then redraw with UpdateScreen.
 * Levels are stored minus an offset (skin.minValue when baseUpgrade is set), and loading adds that
 * offset back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LANRIDOR;


public class AbilitiesShop : ShopPanel {
    /// <summary>
    /// Lazy lookup: the first read searches the scene with FindObjectOfType and caches the result,
    /// so the getter returns null while no AbilitiesShop exists.
    /// </summary>
    private static AbilitiesShop instance;
    public static AbilitiesShop Instance {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<AbilitiesShop>();

            return instance;
        }
    }

	/// <summary>
	/// When set, level limits come from the selected skin's minValue and maxValue instead of the
	/// length of the price list, and stored levels are offset by minValue.
	/// </summary>
	public bool baseUpgrade;
    [Header("Подгружать значения из облака (лист по имени gameObject'а")]
    public bool useCloudData;

	/// <summary>
	/// The position of each child in these arrays is the index it is given, and Upgrade and Buy
	/// look it up by that index.
	/// </summary>
	BuyableAbility[] buyableAbilities;
	UpgradableAbility[] upgradableAbilities;

	/// <summary>
	/// Copied from SkinsShop in Initialize and OnOpen; every PlayerPrefs key includes selectedSkin,
	/// so each skin keeps its own levels and purchases.
	/// </summary>
	SkinsShop.Skin skin;
	int selectedSkin;

	/// <summary>
	/// Does nothing before Initialize; otherwise it rereads the selected skin so that switching
	/// skins shows that skin's saved state.
	/// </summary>
	public override void OnOpen() {
		if (!initialized)
			return;
		var skinsShop = SkinsShop.Instance;
		if (skinsShop == null)
			Debug.LogError("Магазин скинов не инициализировался!");
		
		// Если в данный момент выбрали не того, то загружаем нового!
		selectedSkin = skinsShop.selectedSkin;
		skin = skinsShop.skins[selectedSkin];

		LoadPlayerPrefs();
		UpdateScreen();
	}

    public override void Initialize()
    {
        if (!initialized)
        {
            initialized = true;
            upgradableAbilities = GetComponentsInChildren<UpgradableAbility>(true);
            // Cloud rows are matched to abilities by position: row i sets the name and prices of
            // the i-th child found, and a missing row keeps the inspector prices and logs an
            // error.
            UpgradableCloudData[] upgradableCloudArray = null;
            if (useCloudData)
                upgradableCloudArray = LANRIDORCloud.ReadSheet<UpgradableCloudData>(GameManager.balanceSheetId, name);
            for (int i = 0; i < upgradableAbilities.Length; i++)
            {
                if (upgradableCloudArray != null)
                {
                    if (upgradableCloudArray.Length > i && upgradableCloudArray[i] != null)
                    {
                        if (upgradableAbilities[i].nameText)
                            upgradableAbilities[i].nameText.text = upgradableCloudArray[i].name;

                        upgradableAbilities[i].levelsPrices = upgradableCloudArray[i].Prices();
                    }
                    else
                        Debug.LogError("Не хватает цен в облаке! Магазин " + name + " абилка " + upgradableAbilities[i].abilityTypeName);
                }
                
                // Awake is called by hand after shop and index are assigned.
                upgradableAbilities[i].shop = this;
                upgradableAbilities[i].index = i;
                upgradableAbilities[i].Awake();
            }

            buyableAbilities = GetComponentsInChildren<BuyableAbility>(true);
            for (int i = 0; i < buyableAbilities.Length; i++)
            {
                // The index is what the buy button passes back to Buy.
                buyableAbilities[i].shop = this;
                buyableAbilities[i].index = i;
                buyableAbilities[i].Awake();
            }

            // Если в данный момент выбрали не того, то загружаем нового!
            var skinsShop = SkinsShop.Instance;
            selectedSkin = skinsShop.selectedSkin;
            skin = skinsShop.skins[selectedSkin];

            LoadPlayerPrefs();
            // Example: with baseUpgrade set and skin.minValue 2, a saved level of 0 becomes
            // ability.level 2.
            int minValue = baseUpgrade ? skin.minValue : 0;

            // Besides the level load that LoadPlayerPrefs also does, this loop calls
            // UpdateToMaxValue on stat abilities so their bars start full.
            foreach (var u in upgradableAbilities)
            {
                int level = PlayerPrefs.GetInt(AbilityName(u.ability, selectedSkin) + "_level", 0);
                if (u.ability)
                {
                    u.ability.level = level + minValue;
                    u.ability.UpdateLevel();
                }

                var s = u.ability as StatAbility;

                // Перезаполняются шкалы Выносливости, Здоровья, нужно обновить при старте игры
                if (s != null)
                {
                    s.UpdateToMaxValue();
                }
            }
        }
    }
		
	/// <summary>
	/// Builds the PlayerPrefs key prefix, e.g. "Ability_Health_skin0" for Health on skin 0; callers
	/// append "_level" or "_bought".
	/// </summary>
	string AbilityName(Ability ability, int skin) {
		if (ability == null)
			return null;
		return "Ability_" + ability.GetType().FullName + "_skin" + skin;
	}
	
	/// <summary>
	/// Can run before Initialize (for example from OnChange), so it fetches the child components
	/// itself; an entry whose ability is null gets Awake called first.
	/// </summary>
	public void LoadPlayerPrefs() {
		if (upgradableAbilities == null)
			upgradableAbilities = GetComponentsInChildren<UpgradableAbility>(true);
		
		if (upgradableAbilities != null) {
			var minValue = baseUpgrade ? skin.minValue : 0;

			foreach (var u in upgradableAbilities) {
				if (u.ability == null)
					u.Awake();
				int level = PlayerPrefs.GetInt(AbilityName(u.ability, selectedSkin) + "_level", 0);
				if (u.ability) {
					u.ability.level = level + minValue;
					u.ability.UpdateLevel();
				}
			}
		}
		
		if (buyableAbilities == null)
			buyableAbilities = GetComponentsInChildren<BuyableAbility>(true);
		
		if (buyableAbilities != null) {
			foreach (var b in buyableAbilities) {
				// A missing key reads as 0, meaning not bought. Unbought abilities are
				// deactivated, with the shop as key; bought ones are unlocked.
				b.bought = PlayerPrefs.GetInt(AbilityName(b.ability, selectedSkin) + "_bought") != 0;
				if (!b.bought) {
					b.ability.AddDeactivator(this);
				} else {
					b.ability.RemoveDeactivator(this);
				}
			}
		}
	}
	
	/// <summary>
	/// Writes the keys for every ability of the selected skin, storing level minus minValue as the
	/// inverse of loading: level 5 with minValue 2 is stored as 3.
	/// </summary>
	void SavePlayerPrefs() {
		int minValue = baseUpgrade ? skin.minValue : 0;

		foreach (var u in upgradableAbilities)
			PlayerPrefs.SetInt(AbilityName(u.ability, selectedSkin) + "_level", u.ability.level - minValue);

		foreach (var b in buyableAbilities)
			PlayerPrefs.SetInt(AbilityName(b.ability, selectedSkin) + "_bought", b.bought ? 1 : 0);
	}
	
	public void Upgrade(int index) {
		var shopAbility = upgradableAbilities[index];
		var ability = shopAbility.ability;

		// The cap is skin.maxValue with baseUpgrade, otherwise one level per price.
		var maxLevel = baseUpgrade ? skin.maxValue : shopAbility.levelsPrices.Length;

		if (ability.level < maxLevel) {  
			// The next level costs levelsPrices[current level]: at level 0 that is the first
			// price, and with minValue 2 the first purchase costs levelsPrices[2].
			var price = shopAbility.levelsPrices[ability.level];
			// When GameManager.Instance.Buy returns false, nothing changes, but the screen is
			// still redrawn below.
			if (GameManager.Instance.Buy(price)) {
				GBNHZshow.Instance.Show("upgrade");
				ability.level++;
				ability.UpdateLevel();

				var s = ability as StatAbility;
				if (s != null)
				{
					s.UpdateToMaxValue();
				}

				if (LANRIDORFlurry.Instance)
					LANRIDORFlurry.Instance.pSetEventNameKeyVal("Upgrade", ability.name, ability.level.ToString());

				SavePlayerPrefs();
			}
		}
		
		// Runs whether or not the upgrade happened, so the price and bar always match the current
		// level.
		UpdateScreen();
	}
	
	/// <summary>
	/// Buys the paid ability for the selected skin; with too few coins nothing changes.
	/// </summary>
	public void Buy(int index) {
		var shopAbility = buyableAbilities[index];

		if (GameManager.Instance.Buy(shopAbility.price)) {
			shopAbility.bought = true;
			shopAbility.ability.RemoveDeactivator(this);
			SavePlayerPrefs();
		}

		UpdateScreen();
	}
	
	/// <summary>
	/// The bar fill is the level, and its maximum is the same cap Upgrade uses; at or above the cap
	/// the button and price are hidden, otherwise the price shows levelsPrices[level], the amount
	/// Upgrade will charge.
	/// </summary>
	void UpdateScreen() {
		foreach (var u in upgradableAbilities)
			if (u) {
				var a = u.ability;

				u.bar.Fill = a.level;
				u.bar.MaxValue = baseUpgrade ? skin.maxValue : u.levelsPrices.Length;

				if (a.level >= (baseUpgrade ? skin.maxValue : u.levelsPrices.Length)) {
					u.buyButton.SetActive(false);
					u.priceText.gameObject.SetActive(false);
				} else {
					u.buyButton.SetActive(true);
					u.priceText.gameObject.SetActive(true);
					u.priceText.text = u.levelsPrices[a.level].ToString();
				}
			}

		// A bought ability hides its buy button and price.
		foreach (var b in buyableAbilities) {
			b.buyButton.SetActive(!b.bought);
			b.priceText.gameObject.SetActive(!b.bought);
			b.priceText.text = b.price.ToString();
		}
	}

	/// <summary>
	/// Reloads for the skin stored by the last Initialize or OnOpen; selectedSkin is not reread
	/// from SkinsShop here.
	/// </summary>
	public override void OnChange() {
		base.OnChange();
		LoadPlayerPrefs();
	}
}
