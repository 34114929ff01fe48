/*
 * Runs a tabbed shop through a singleton that is cached lazily and found with FindObjectOfType. On
 * Start it activates every tab panel, then initializes the panels, the child ShopItems and the
 * PaidTabs once, and shows the selected tab. A purchase in one panel raises buyItemEvent, and
 * every other panel then refreshes through OnChange. SelectTab closes the panels that are active,
 * hides all of them, and opens the chosen one. If that tab's PaidTab is not bought, it also shows
 * buyTabScreen. OnEnable always resets to tab 0; on the first enable it runs before Start, so that
 * SelectTab call happens before Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    static ShopController instance;
    public ShopController.Tab[] tabs;
    [HideInInspector]
    public int selectedTab;
    public Sprite activeTabSprite, inactiveTabSprite;
    public BuyTabScreen buyTabScreen;

    [System.Serializable]
    public class Tab
    {
        public ShopPanel panel;
        public Image button;
    }

    public static ShopController Instance
    {
        get
        {
            // Returns null when no ShopController is in the scene, since FindObjectOfType finds
            // none.
            if (instance == null)
            {
                instance = FindObjectOfType<ShopController>();
            }

            return instance;
        }
    }

    bool initialized = false;

    public void Initialize()
    {
        if (!initialized)
        {
            // A second shop logs and returns without setting initialized, so its panels and items
            // are never initialized or subscribed.
            if (instance != null && instance != this)
            {
                Debug.Log("Больше одного магазина, ахтунг!");
                return;
            }

            instance = this;

            foreach (Tab t in tabs)
            {
                // init every item in panel
                t.panel.Initialize();

                // subscribe 
                t.panel.buyItemEvent += SendEventToAnotherTabs;
            }

            initialized = true;

            // init children
            ShopItem[] items = GetComponentsInChildren<ShopItem>(true);
            foreach (ShopItem item in items)
            {
                item.Initialize();
            }

            PaidTab[] tabButtons = GetComponentsInChildren<PaidTab>(true);
            foreach (PaidTab tabButton in tabButtons)
            {
                tabButton.Initialize();
            }
        }
    }

    /// <summary>
    /// The sender is skipped, so only the other panels refresh after a purchase.
    /// </summary>
    void SendEventToAnotherTabs(ShopPanel sender)
    {
        foreach (Tab t in tabs)
        {
            if (t.panel != sender)
            {
                t.panel.OnChange();
            }
        }
    }

    void Start()
    {
        // Every object of the scene is awake by now. The tabs are shown while their items make
        // the mannequins, which must be active for that; SelectTab then hides all but the open one.
        foreach (Tab t in tabs)
            t.panel.gameObject.SetActive(true);
        Initialize();
        SelectTab(selectedTab);
    }

    void OnEnable()
    {
        SelectTab(0);
    }

    public void SelectTab(int index)
    {
        PaidTab tabButton = tabs[index].button.GetComponentInChildren<PaidTab>();

        if (tabButton != null)
        {
            if (!tabButton.bought)
            {
                // selectedTab is only updated at the end of this method, so Show receives the
                // previously open tab; the chosen tab still opens below either way.
                buyTabScreen.Show(tabButton, selectedTab);
            }
        }

        // OnClose is called only for panels that are currently active, so panels that are already
        // hidden are not closed again.
        foreach (Tab t in tabs)
        {
            // closing all tabs
            if (t.panel.gameObject.activeSelf)
                t.panel.OnClose();
            t.panel.gameObject.SetActive(false);
            t.button.sprite = inactiveTabSprite;
        }

        // opening the array target
        tabs[index].panel.gameObject.SetActive(true);
        tabs[index].button.sprite = activeTabSprite;
        tabs[index].panel.OnOpen();
        selectedTab = index;
    }
}
