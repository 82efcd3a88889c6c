/*
 * Base behaviour for a priced menu item with a lock display and a hold-to-unlock slider. On Start,
 * initLevelItem reads the saved unlock flag and the demo state to decide whether the item starts
 * locked, and fills its labels and images from levelData. While priced, Update checks each frame
 * whether the player's money covers the price and recolours the lock. A menu feeds the choose
 * button into updateUnlockSlider, and a full slider calls UnlockItem, which saves the flag,
 * updates money and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseLevelItem : MonoBehaviour
{
    [SerializeField] protected LevelData levelData;
    public bool availableInDemo = false;
    [SerializeField] protected Text priceLabel;
    [SerializeField] protected GameObject lockParent;
    [SerializeField] GameObject notAvailableInDemoObject;
    protected bool unlockable = false;
    /// <summary>
    /// Items start unlocked; only priced items without a saved unlock flag are switched to locked.
    /// </summary>
    protected bool unlocked = true;
    [SerializeField] protected Slider unlockSlider;
    /// <summary>
    /// Slider fill and drain rates in slider units per second.
    /// </summary>
    float sliderAnimationInSpeed = 100;
    float sliderAnimationOutSpeed = 200;
    [SerializeField] Color lockedColor;
    [SerializeField] Color unlockableColor;
    [SerializeField] Sprite unlockIcon;
    [SerializeField] GameObject lockObject;

    [SerializeField] protected Text levelNameLabel;
    [SerializeField] public Image mainImage;
    [SerializeField] Image trackImage;

    [SerializeField] bool isCarPart = false;  //car parts dont have level data,therefore they cant store progress.. user always unlocks it.. in car showroom more money, more speed

    protected AudioSource audioSource;

    public bool Unlocked
    {
        get { return unlocked; }
    }
    public LevelData LevelDataObject
    {
        get { return levelData; }
    } 
    public bool Unlockable
    {
        get { return unlockable; }
    }
    protected virtual void Start()
    {
        initLevelItem();
        audioSource = GetComponent<AudioSource>();
    }


    /// <summary>
    /// A price of -1 skips all lock handling. The saved flag key is the level name plus "unlocked",
    /// and a value of 1 hides the lock. In demo builds an item not available in demo shows its
    /// marker, hides the lock and keeps unlocked at its default.
    /// </summary>
    protected virtual void initLevelItem()
    {
        if (levelData.levelUnlockPrice != -1)
        {
            if (SavesManager.GetInt(levelData.levelName + "unlocked", 0) == 1)
            {
                lockParent.SetActive(false);
            }
            else if (GameUtils.isDemo)
            {
                if (availableInDemo)
                {
                    unlocked = false;
                    // Prices use digit grouping with no decimals, so 25000 becomes "$25,000" under
                    // an English culture.
                    priceLabel.text = "$" + levelData.levelUnlockPrice.ToString("n0");
                    notAvailableInDemoObject.SetActive(false);
                    lockParent.gameObject.SetActive(true);
                }
                else
                {
                    notAvailableInDemoObject.SetActive(true);
                    lockParent.gameObject.SetActive(false);
                    unlockable = false;
                }
            }
            else
            {
                unlocked = false;
                priceLabel.text = "$" + levelData.levelUnlockPrice.ToString("n0");
            }
        }

        if (levelNameLabel != null && levelData != null)
        {
            levelNameLabel.text = GleyLocalization.Manager.GetText(levelData.translatedWordId).ToUpper() + levelData.translatedWordSuffix.ToUpper();
        }

        if (mainImage != null)
        {
            mainImage.sprite = levelData.mainImage;
        }

        if (trackImage != null)
        {
            trackImage.sprite = levelData.mapImage;
        }
    }

    /// <summary>
    /// Does nothing in this class.
    /// </summary>
    protected virtual void initLevelItem(CarLookManager carLookManager, CarManager carManager)
    {

    }

    /// <summary>
    /// Recomputes affordability every frame for priced items, even after they are unlocked; the
    /// unlocked check in UnlockItem is what stops a second charge.
    /// </summary>
    protected virtual void Update()
    {
        if (levelData.levelUnlockPrice != -1) //-1 is for the free mode route
        {
            setIsUnlocked(Singleton<DriftKingPlayer>.Instance.Money >= levelData.levelUnlockPrice);
        }
    }

    /// <summary>
    /// Sets unlockable, not unlocked. The lock sprite switches to unlockIcon when affordable and is
    /// not switched back when money drops.
    /// </summary>
    protected void setIsUnlocked(bool canBeUnlocked)
    {
        lockObject.GetComponent<Image>().color = (canBeUnlocked) ? unlockableColor : lockedColor;
        if (canBeUnlocked)
        {
            lockObject.GetComponent<Image>().sprite = unlockIcon;
        }
        priceLabel.GetComponent<Text>().color = (canBeUnlocked) ? unlockableColor : lockedColor;
        unlockable = canBeUnlocked;
    }


    public int getunlockSliderMaxValue()
    {
        return (int)unlockSlider.maxValue;
    }
    /// <summary>
    /// With a maxValue of 100, holding from empty fills in one second and releasing drains in half
    /// a second. The value is clamped to 0–100 and returned truncated to an int, and only a slider
    /// at exactly maxValue triggers UnlockItem.
    /// </summary>
    public int updateUnlockSlider(bool unlockPressed)
    {
        if (unlockable)
        {
            //manage slider animation
            unlockSlider.value = (unlockPressed) ? (unlockSlider.value + Time.deltaTime * sliderAnimationInSpeed) : (unlockSlider.value - Time.deltaTime * sliderAnimationOutSpeed);
            unlockSlider.value = Mathf.Clamp(unlockSlider.value, 0, 100);

            if (unlockSlider.value == unlockSlider.maxValue)
            {
                UnlockItem(isCarPart);
            }
        }

        return (int)unlockSlider.value;
    }

    public void resetSliderValue()
    {
        if (unlockSlider != null)
        {
            unlockSlider.value = 0;
        }
    }

    /// <summary>
    /// The unlocked check makes this act once per lock; the save flag is written before updateMoney
    /// is called with the price.
    /// </summary>
    protected virtual void UnlockItem(bool isCarPart = false)
    {
        if (!unlocked)
        {
            SavesManager.SetInt(levelData.levelName + "unlocked", 1);

            lockParent.SetActive(false);
            unlocked = true;
            Singleton<DriftKingPlayer>.Instance.updateMoney(levelData.levelUnlockPrice, false);
            unlockable = false;
            if (audioSource != null)
            {
                audioSource.Play();
            }
        }
    }

    public virtual void applyItem()
    {
        //none.. this method is used for color and vinyls
    }
}
