/*
 * Sets up one slot in a list of saved decal groups. Index -1 makes it the plus slot for creating a
 * group, while any other index fills its thumbnails from that saved group. Finally, enableArrows
 * is called with the index and the total.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DecalSystem;

public class DecalUIItem : DecalUiItemParent
{
    [SerializeField]
    private GameObject plusParent;
    [SerializeField]
    private GameObject numnbersParent;
    [SerializeField]
    private Text numberText;
    [SerializeField]
    private Transform decalThumbsParent;
    bool creationMenuItem;

    public bool CreationMenuItem
    {
        get
        {
            return creationMenuItem;
        }
    }

    public override void initialize(CarDecalArrayGroup carDecalArrayGroup, int currentIndex, int totalMenuItems)
    {
        if (currentIndex == -1)
        {
            numnbersParent.SetActive(false);
            plusParent.SetActive(true);
            creationMenuItem = true;
        }
        else
        {
            plusParent.SetActive(false);
            creationMenuItem = false;

            // With no saved groups, the thumbnails are left as they were.
            if (carDecalArrayGroup.carDecalGroupArray.Count > 0)
            {
                DecalSaveObject decalGroup = carDecalArrayGroup.carDecalGroupArray[currentIndex];
                for (int j = 0; j < decalGroup.decalObjectsList.Count; j++)
                {
                    DecalSaveArayObject decalSaveArrayObject = decalGroup.decalObjectsList[j];
                    // Each saved decal is looked up by its category and decal index in vynilsData
                    // and tinted with its saved colour.
                    Sprite currentSprite = vynilsData.vynils[decalSaveArrayObject.categoryIndex].vynilMaterialArray[decalSaveArrayObject.decalIndex].thumb;
                    Color currentColor = decalSaveArrayObject.color;

                    decalThumbsParent.GetChild(j).GetComponent<Image>().sprite = currentSprite;
                    decalThumbsParent.GetChild(j).GetComponent<Image>().color = currentColor;
                    // Stops after the last thumbnail child, so at most that many decals are shown;
                    // children beyond a shorter list keep their previous sprite.
                    if(j== decalThumbsParent.childCount - 1)
                    {
                        break;
                    }
                }

            }


        }


        enableArrows(currentIndex,totalMenuItems);


    }

   

}
