/*
 * Once fadeStart is set, fades the alpha of the Image on this GameObject from startFadeValue
 * toward endFadeValue at fadeSpeed per second, then snaps to the end value and stops.
 */
using UnityEngine.UI;
using UnityEngine;
public class ScreenFade:MonoBehaviour
{
    [SerializeField]private float startFadeValue = 0;
    [SerializeField]private float endFadeValue = 0;
    [SerializeField]private float fadeSpeed = 0;
    private float fadeCounter=0;
    private Image fadeImage=null;
    [SerializeField] private bool fadeStart=false;

    // 执行且仅执行一次
    private void Start()
    {
        // Alpha is set at once, so the image shows the start value before any fade begins.
        fadeImage = GetComponent<Image>();
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, startFadeValue);
    }
    // Update is called once per frame
    void Update()
    {
       
        if (fadeStart&&fadeImage!=null)
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, fadeImage.color.a + (fadeSpeed * Time.deltaTime));
            // The fade finishes within 0.1 of the end. For example, with start 0, end 1 and speed
            // 0.5, alpha reaches 0.9 after about 1.8 s and then snaps to 1. fadeSpeed's sign must
            // point toward endFadeValue for this check to be reached.
            if (Mathf.Abs(fadeImage.color.a - endFadeValue) <= 0.1f)
            {
                fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, endFadeValue);
                fadeStart = false;
            }
           
        }
    }

}
