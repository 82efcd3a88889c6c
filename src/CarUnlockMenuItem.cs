/*
 * A locked or unlocked car entry in the selection menu. initialize stores the car's name, price
 * and alreadyUnlocked flag, then initLevelItem reads the saved "<name>_unlocked" flag to show
 * either the unlocked state or the price with the lock. While locked, Update reports whether the
 * player's money covers the price. UnlockItem saves the flag, calls updateMoney with the price,
 * plays the sound and shows the dyno and customize buttons.
 */
using UnityEngine;

public class CarUnlockMenuItem : ChooseLevelItem
{
    private string levelItemName = "";
    private int carUnlockItemPrice;
    private bool alreadyUnlocked;

    [SerializeField] GameObject dynoButton;
    [SerializeField] GameObject customizeButton;

    protected override void Start()
    {
        audioSource = GetComponent<AudioSource>();        
    }

    public bool initialize(string levelItemName, int carUnlockItemPrice,bool alreadyUnlocked = false)
    {
        this.levelItemName = levelItemName;
        this.carUnlockItemPrice = carUnlockItemPrice;
        this.alreadyUnlocked = alreadyUnlocked;
        // alreadyUnlocked forces the unlocked state, and initLevelItem also honours it alongside
        // the saved flag.
        if (alreadyUnlocked)
            unlocked = true;
        initLevelItem();
        return unlocked;
    }

    protected override void initLevelItem()
    {
        if (SavesManager.GetInt(levelItemName + "_unlocked", 0) == 1 || alreadyUnlocked)
        {
            if (dynoButton != null)
                dynoButton.SetActive(true);
            if (customizeButton != null)
                customizeButton.SetActive(true);
            unlocked = true;
            lockParent.SetActive(false);
        }
        else
        {
            unlocked = false;
            // Price uses "n0" grouping, so 25000 shows as "$25,000" in cultures that group with
            // commas.
            priceLabel.text = "$" + carUnlockItemPrice.ToString("n0");
            transform.GetChild(0).gameObject.SetActive(true);
            lockParent.SetActive(true);
            unlockSlider.value = 0;
        }
    }

    protected override void Update()
    {
        if (!unlocked)
        {
            // The check runs every frame while locked, so earning money can make the car
            // unlockable without reopening the menu.
            setIsUnlocked(Singleton<DriftKingPlayer>.Instance.Money >= carUnlockItemPrice);
        }
    }
    protected override void UnlockItem(bool isCarPart=false)
    {
        // The guard keeps a second call from saving again or charging the price twice.
        if (!unlocked)
        {
            SavesManager.SetInt(levelItemName + "_unlocked", 1);
            // isCarPart decides which child is hidden: the last child for car parts, the first
            // otherwise.
            if (isCarPart)
            {
                transform.GetChild(transform.childCount-1).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }
            
            lockParent.SetActive(false);
            unlocked = true;
            Singleton<DriftKingPlayer>.Instance.updateMoney(carUnlockItemPrice, false);
            unlockable = false;
            audioSource.Play();
            if (dynoButton != null)
                dynoButton.SetActive(true);
            if (customizeButton != null)
                customizeButton.SetActive(true);
        }
    }

    /// <summary>
    /// steam version override
    /// </summary>
    public override void applyItem()
    {
        //do nothing
    }
}
