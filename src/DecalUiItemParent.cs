/*
 * Base component for a decal menu entry: it holds the category and decal indices the entry stands
 * for, shows or hides its arrow pair and runs a hold-to-delete slider. The initialize overloads do
 * nothing here; subclasses override the ones their data needs and call enableArrows to finish
 * setup. progressSlider advances by a Time.deltaTime-scaled step, so it is called once per frame
 * with the key state, and ReadyToDelete then reports whether the hold completed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
public class DecalUiItemParent : MonoBehaviour
{
    [SerializeField] protected GameObject arrowsObject;
    [SerializeField] protected VynilsData vynilsData;
    [SerializeField] private Slider deleteSlider;
    [SerializeField] private float deleteSliderSpeed;
    /// <summary>
    /// Set only by progressSlider or the ReadyToDelete setter, and cleared whenever the delete key
    /// is released.
    /// </summary>
    private bool readyToDelete = false;
    protected int categoryIndex;
    protected int decalIndex;

    public VynilsData VynilsDataObject
    {
        get
        {
            return vynilsData;
        }
    }

    public bool ReadyToDelete
    {
        get
        {
            return readyToDelete;
        }
        set
        {
            readyToDelete = value;
        }
    }


    public int CategoryIndex
    {
        get
        {
            return categoryIndex;
        }

        set
        {
            categoryIndex = value;
        }
    }

    public int DecalIndex
    {
        get
        {
            return decalIndex;
        }

        set
        {
            decalIndex = value;
        }
    }
    public virtual void initialize(int currentIndex, int totalMenuItems)
    {
    }

    public virtual void initialize(CarDecalArrayGroup carDecalArrayGroup, int currentIndex, int totalMenuItems)
    {
    }

    public virtual void initialize(int categoryIndex, int currentIndex, int totalMenuItems)
    {
    }

    public virtual void initialize(int categoryIndex, int currentIndex, int totalMenuItems, Color color)
    {
    }

    public virtual void initialize(int categoryIndex, int currentIndex, int totalMenuItems, string carName)
    {
    }

    public virtual void initialize(DecalSaveArayObject decalSaveArrayObject, int totalMenuItems)
    {

    }

    /// <summary>
    /// Child 0 shows when an earlier item exists and child 1 when a later one does. With 3 items:
    /// index 0 shows only child 1, index 1 shows both, index 2 shows only child 0. With a single
    /// item neither arrow shows.
    /// </summary>
    protected void enableArrows(int currentIndex, int totalMenuItems)
    {
        // Both arrows start hidden so each branch below only has to enable the ones it needs.
        arrowsObject.transform.GetChild(0).gameObject.SetActive(false);
        arrowsObject.transform.GetChild(1).gameObject.SetActive(false);

        //pirmas
        if (currentIndex <= 0 && totalMenuItems != 1)
        {
            arrowsObject.transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (currentIndex > 0 && currentIndex < totalMenuItems - 1 && totalMenuItems != 1)//nei pirmas ir ne paskutinis
        {
            arrowsObject.transform.GetChild(0).gameObject.SetActive(true);
            arrowsObject.transform.GetChild(1).gameObject.SetActive(true);
        }
        else//paskutinis
        {
            if (totalMenuItems != 1)
                arrowsObject.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void progressSlider(bool deleteKeyPressed)
    {
        if (deleteKeyPressed)
        {
            // The step is deleteSliderSpeed units per second, so holding time to completion is 100
            // / deleteSliderSpeed seconds if the slider starts at 0.
            deleteSlider.value += (deleteSliderSpeed * Time.deltaTime);

            // Only exactly 100 counts, which relies on the Slider clamping its value to a maximum
            // of 100 so an overshooting step lands on it.
            if (deleteSlider.value == 100)
            {
                readyToDelete = true;
            }
        }
        else
        {
            // Releasing the key resets both the flag and the bar, so progress never carries over
            // between presses.
            readyToDelete = false;
            deleteSlider.value = 0;
        }
    }
}
