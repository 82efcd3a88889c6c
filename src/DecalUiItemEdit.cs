/*
 * Shows one editable decal slot: the thumbnail of the chosen decal tinted with its colour, or a
 * plus sign when the slot is empty, plus the navigation arrows. The saved-object overload copies
 * the indices onto the fields and forwards them, with the saved colour, to the four-argument
 * overload. The two-argument overload instead treats its index as the vynils entry and always
 * shows that entry's first material, untinted.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
public class DecalUiItemEdit : DecalUiItemParent
{
    [SerializeField] private Image thumbImage;
    [SerializeField] private GameObject plusSignGameObject;

    public override void initialize(DecalSaveArayObject decalSaveArrayObject, int totalMenuItems)
    {
        categoryIndex = decalSaveArrayObject.categoryIndex;
        decalIndex = decalSaveArrayObject.decalIndex;

        initialize(categoryIndex, decalIndex, totalMenuItems, decalSaveArrayObject.color);
    }

    public override void initialize(int currentIndex, int totalMenuItems)
    {
        decalIndex = currentIndex;
        plusSignGameObject.SetActive(false);
        // The index selects the vynils entry itself and material 0 is always used, unlike the
        // four-argument overload, which indexes by category then material.
        Sprite currentThumb = vynilsData.vynils[currentIndex].vynilMaterialArray[0].thumb;
        thumbImage.sprite = currentThumb;
        thumbImage.color = Color.white;
        enableArrows(currentIndex, totalMenuItems);
    }

    public override void initialize(int categoryIndex, int currentIndex, int totalMenuItems)
    {

    }

    public override void initialize(int categoryIndex, int currentIndex, int totalMenuItems, Color color)
    {
        // A category of -1 marks an empty slot: only the plus sign shows, and the stored indices
        // keep their previous values.
        if (categoryIndex == -1)
        {
            plusSignGameObject.SetActive(true);
            thumbImage.gameObject.SetActive(false);
        }
        else
        {
            plusSignGameObject.SetActive(false);
            Sprite currentThumb = vynilsData.vynils[categoryIndex].vynilMaterialArray[currentIndex].thumb;
            thumbImage.sprite = currentThumb;
            thumbImage.color = color;
            this.categoryIndex = categoryIndex;
            decalIndex = currentIndex;
        }

        enableArrows(currentIndex, totalMenuItems);
    }
}
