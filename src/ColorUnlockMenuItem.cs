/*
 * Drives one swatch in a car-customisation grid: each item shows either a colour or a sprite,
 * tracks whether it has been bought, and writes the player's choice to SavesManager. initialize
 * must run first. It stores the car, look manager and setting key, then initLevelItem works out
 * the item's appearance and lock state from its sibling position and saved flags. Update keeps a
 * locked item's affordability current and UnlockItem persists a purchase. applyItem saves the
 * selection, and updateColorMaterial pushes the shown colour onto the car through CarLookManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ColorUnlockMenuItem : ChooseLevelItem
{

    [SerializeField]
    private Image colorSpriteImage;
    /// <summary>
    /// Position of this item among its siblings, filled by initLevelItem; updateColorMaterial
    /// passes it to changeWheelsKit for the wheels setting.
    /// </summary>
    int index;
    private string carName="";
    private CarLookManager carLookManager;
    private CarManager carManager;
    /// <summary>
    /// Setting key such as "_rims_color_unlocked". It selects the branch in both switches and is
    /// part of every SavesManager key this item reads or writes.
    /// </summary>
    string currentSettingsChangeString;
    private Color itemColor;

    /// <summary>
    /// -1 means the item shows a colour; any other value makes it show levelData.mainImage as a
    /// sprite instead.
    /// </summary>
    private int unlockItemMenuIndex=-1;

   
    /// <summary>
    /// Reads the colour straight from the swatch image, so it reflects whatever initLevelItem
    /// assigned.
    /// </summary>
    public Color ItemColor
    {
        get
        {
            return colorSpriteImage.color;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }

        set
        {
            index = value;
        }
    }

    /// <summary>
    /// Caches the AudioSource played on purchase; it may be absent, which UnlockItem checks before
    /// playing.
    /// </summary>
    protected override  void Start()
    {
     
        audioSource = GetComponent<AudioSource>();

    }
  

    /// <summary>
    /// Has to be called before the item is used, because the fields it sets feed initLevelItem and
    /// every save key built later.
    /// </summary>
    public void initialize(CarLookManager carLookManager, CarManager carManager, string currentSettingsChangeString,int unlockItemMenuIndex=-1)
    {
        this.currentSettingsChangeString = currentSettingsChangeString;
        this.carName = carManager.carName;
        this.carManager = carManager;
        this.carLookManager = carLookManager;
        this.unlockItemMenuIndex = unlockItemMenuIndex;
        initLevelItem(carLookManager, carManager);





    }

    protected override   void initLevelItem(CarLookManager carLookManager, CarManager carManager)
    {
        // Sibling index 0 is treated as the free default: it is unlocked without any saved flag,
        // and the method returns before the purchase check below.
        index = transform.GetSiblingIndex();
        if (index == 0)//it's default
        {
            unlocked = true;
            lockParent.gameObject.SetActive(false);

            if (unlockItemMenuIndex != -1)
            {
                colorSpriteImage.sprite = levelData.mainImage;
            }
            else
            {
           
                    // Each setting key picks the matching default colour from CarLookManager; an
                    // unknown key leaves the image colour unchanged.
                    switch (currentSettingsChangeString)
                    {
                        case "_car_color_unlocked":
                        if (unlockItemMenuIndex == -1)
                        {
                            colorSpriteImage.color = carLookManager.DefaultcarCurrentColor;
                        }
                        else
                        {
                            colorSpriteImage.color = carLookManager.CarCurrentColor;
                        }
                       
                            break;
                        case "outer_rims_color_unlocked":
                        if (unlockItemMenuIndex == -1)
                        {
                            colorSpriteImage.color = carLookManager.DefaultouterRimsCurrentColor;
                        }
                        else
                        {
                            colorSpriteImage.color = carLookManager.OuterRimsCurrentColor;
                        }
                        
                            break;
                        case "_rims_color_unlocked":
                        if (unlockItemMenuIndex == -1)
                        {
                            colorSpriteImage.color = carLookManager.DefaultrimsCurrentColor;
                        }
                        else
                        {
                            colorSpriteImage.color = carLookManager.RimsCurrentColor;
                        }
                        
                            break;
                        case "_breaks_color_unlocked":
                        if (unlockItemMenuIndex == -1)
                        {
                            colorSpriteImage.color = carLookManager.DefaultbreaksCurrentColor;
                        }
                        else
                        {
                            colorSpriteImage.color = carLookManager.BreaksCurrentColor;
                        }
                        
                            break;
                        case "_windows_color_unlocked":
                        if (unlockItemMenuIndex == -1)
                        {
                            colorSpriteImage.color = carLookManager.DefaultwindowsColor;
                        }
                        else
                        {
                            colorSpriteImage.color = carLookManager.WindowsColor;
                        }
                        
                            break;
                        case "_smoke_color_unlocked":
                        if (unlockItemMenuIndex == -1)
                        {
                            colorSpriteImage.color = carLookManager.DefaultsmokeColor;
                        }
                        else
                        {
                            colorSpriteImage.color = carLookManager.SmokeColor;
                        }
                        
                            break;

                    }
                
            }
            return;
        }
     

        if (unlockItemMenuIndex != -1)
        {
            colorSpriteImage.sprite = levelData.mainImage;
        }
        else
        {
            colorSpriteImage.color = levelData.color;
        }
        

        // Per-item unlock flag. The key is car name + setting key + "_index" + sibling index, so a
        // car named "X" with "_rims_color_unlocked" at position 3 reads
        // "X_rims_color_unlocked_index3". A missing key counts as 0, which means locked.
        if (SavesManager.GetInt(carManager.carName + currentSettingsChangeString + "_index" + transform.GetSiblingIndex(), 0) == 1)
        {
            lockParent.gameObject.SetActive(false);
        }
        else
        {
            unlocked = false;
            // The "n0" format uses the current culture's digit grouping with no decimals, so a
            // price of 15000 shows as e.g. "$15,000".
            priceLabel.text = "$" + levelData.levelUnlockPrice.ToString("n0");
            lockParent.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Sends the swatch colour to the CarLookManager method for the current setting key. For
    /// "_rims_unlocked_index" it passes the item's index to changeWheelsKit instead, and any other
    /// key does nothing.
    /// </summary>
    public void updateColorMaterial()
    {


        switch (currentSettingsChangeString)
        {
            case "_car_color_unlocked":
               
                    carLookManager.ChangeCarMainColor(colorSpriteImage.color);
                    break;
                

            case "outer_rims_color_unlocked":
                
                    carLookManager.ChangeOuterDisksColor(colorSpriteImage.color);
                    break;
               

            case "_rims_color_unlocked":
               
                carLookManager.ChangeDisksColor(colorSpriteImage.color);
                    break;
               

            case "_breaks_color_unlocked":
                    
                carLookManager.ChangeBreaksColor(colorSpriteImage.color);
                    break;
               

            case "_windows_color_unlocked":
              
                    carLookManager.ChangeWindowsColor(colorSpriteImage.color);
                    break;
                

            case "_smoke_color_unlocked":

                carLookManager.ChangeSmokeColor(colorSpriteImage.color);
                break;
            case "_rims_unlocked_index":
                
                carLookManager.changeWheelsKit(index);
                break;


        }


    }


/// <summary>
/// While locked, re-checks every frame whether the player's money covers the unlock price and
/// passes the result to setIsUnlocked, so the state follows money changes.
/// </summary>
protected override  void Update()
    {
        if (!unlocked)
        {
            setIsUnlocked(DriftKingPlayer.Instance.Money >= levelData.levelUnlockPrice);
        }
    }

    protected override  void UnlockItem(bool isCarPart=false)
    {
        // The early return keeps a second call from saving the flag and calling updateMoney again.
        if (unlocked) return;
      

            // Writes the same key that initLevelItem reads, so the item loads as unlocked next
            // time.
            SavesManager.SetInt(carManager.carName + currentSettingsChangeString+ "_index" + transform.GetSiblingIndex(),1);
            lockParent.gameObject.SetActive(false);
            unlocked = true;
           
            DriftKingPlayer.Instance.updateMoney(levelData.levelUnlockPrice, false);
            unlockable = false;//prevent calling item to be bought multiple times

            if (audioSource != null)
            {
                audioSource.Play();
            }
        
        
    }

    /// <summary>
    /// Saves the current selection under two keys. Car name + setting key holds the colour as
    /// "#RRGGBBAA" hex (opaque red gives "#FF0000FF"), or the item index when unlockItemMenuIndex
    /// is 0. Car name + setting key + "_index" holds the sibling index with no number appended,
    /// unlike the per-item unlock flags.
    /// </summary>
    public override void applyItem()
    {

        if (unlockItemMenuIndex != 0)
        {
            string hexColor = "#" + ColorUtility.ToHtmlStringRGBA(colorSpriteImage.color);
            SavesManager.SetString(carManager.carName + currentSettingsChangeString, hexColor);
        }
        else
        {
            SavesManager.SetInt(carManager.carName + currentSettingsChangeString, index);
        }
       
       
        SavesManager.SetInt(carManager.carName + currentSettingsChangeString + "_index", transform.GetSiblingIndex());
    }

   

  
}
