/*
 * Runs one start behaviour chosen in the inspector: nothing, a periodic colour pulse on the
 * Button, or an alpha fade-in of the listed images, texts and outlines driven by iTween. For
 * FADEIN, Start plays the first fade, each later enable replays it, and disabling stops the tweens
 * and zeroes alpha so the next fade starts transparent. FadeIN is the shared iTween update
 * callback, so StartFadeOUT reuses it with the range reversed. SlideDown and SlideUp tween the
 * local y position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Animation : MonoBehaviour
{
    [System.Serializable]
    public enum AnimationType
    {
        NONE = 1,
        PULSE = 2,
        FADEIN = 3,
    }

    public AnimationType startAnimation = AnimationType.NONE;

    /// <summary>
    /// Seconds between pulses; the first comes after a tenth of it, e.g. 3 s and then every 30 s by
    /// default.
    /// </summary>
    public float pulseDelay = 30f;

    bool activeColorLerp = false;

    Color normalColor;
    Color destinationColor;
    Button itemButton;

    public Image[] images;
    Image myImage;
    public Text[] texts;
    public Outline[] outlines;

    public float fadeAnimation = 1.5f;

    public bool useFirstTimeAnimation;
    /// <summary>
    /// Cleared by the first StartFadeIN; OnEnable uses it to skip the showing Start handles, and
    /// StartFadeIN uses it to choose the repeat behaviour.
    /// </summary>
    bool firstTime = true;

    void Start()
    {

        if (startAnimation == AnimationType.PULSE)
        {
            itemButton = GetComponent<Button>();
            normalColor = itemButton.colors.normalColor;
            destinationColor = GUIManager.selectedCOLOR;
            // InvokeRepeating calls by method name, so renaming PulseAdditem stops the pulse.
            InvokeRepeating("PulseAdditem", pulseDelay / 10, pulseDelay);
        }
        else if (startAnimation == AnimationType.FADEIN)
        {
            StartFadeIN();
        }

        myImage = GetComponent<Image>();
    }

    void OnEnable()
    {
        // The first showing is faded by Start.
        if (startAnimation == AnimationType.FADEIN && !firstTime)
        {
            StartFadeIN();
        }

    }
    void OnDisable()
    {
        if (startAnimation == AnimationType.FADEIN)
        {
            // Stops every iTween on this object, slides included, then zeroes alpha so the next
            // fade begins transparent.
            iTween.Stop(gameObject);
            foreach (Image image in images)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
            }
            foreach (Text text in texts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
            }
            foreach (Outline outline in outlines)
            {
                outline.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b, 0);
            }
        }
    }

    void StartFadeIN()
    {
        foreach (Image image in images)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }
        foreach (Text text in texts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        }
        foreach (Outline outline in outlines)
        {
            outline.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b, 0);
        }


        float startFrom = 0f;
        // With useFirstTimeAnimation, later showings start at 1, so alpha snaps to full; instead
        // the image tint eases from grey 0.75 to white over two thirds of fadeAnimation, e.g. 1 s
        // for 1.5 s.
        if (useFirstTimeAnimation && !firstTime)
        {
            startFrom = 1;
        }


        // iTween calls the onupdate method by name on this object at each step, so FadeIN and
        // Recolor must keep their names.
        iTween.ValueTo(gameObject,
                           iTween.Hash("from", startFrom,
                                       "to", 1f,
                                       "time", fadeAnimation,
                                       "easetype", iTween.EaseType.easeInOutSine,
                                       "onupdate", "FadeIN"
                                      ));

        if (useFirstTimeAnimation && !firstTime)
        {
            if (myImage == null)
            {
                myImage = GetComponent<Image>();
            }
            myImage.color = new Color(0.75f, 0.75f, 0.75f, 1f);
            iTween.ValueTo(gameObject,
                               iTween.Hash("from", 0.75f,
                                           "to", 1f,
                                           "time", fadeAnimation - (fadeAnimation / 3f),
                                           "easetype", iTween.EaseType.easeInOutSine,
                                           "onupdate", "Recolor"
                                          ));
        }

        firstTime = false;
    }

    void Recolor(float f)
    {
        myImage.color = new Color(f, f, f, 1f);
    }

    public void StartFadeOUT()
    {
        foreach (Image image in images)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
        }
        foreach (Text text in texts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        }
        foreach (Outline outline in outlines)
        {
            outline.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b, 1);
        }

        // Reuses FadeIN from 1 down to 0 over 0.21 s; the object stays active at alpha 0.
        iTween.ValueTo(gameObject,
                           iTween.Hash("from", 1f,
                                       "to", 0f,
                                       "time", 0.21f,
                                       "easetype", iTween.EaseType.easeInOutSine,
                                       "onupdate", "FadeIN"
                                      ));
    }

    void FadeIN(float _value)
    {
        foreach (Image image in images)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, _value);
        }
        foreach (Text text in texts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, _value);
        }
        foreach (Outline outline in outlines)
        {
            outline.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b, _value);
        }
    }

    public void PulseAdditem()
    {
        StartCoroutine(CoroutinePulseAdditem());
    }

    IEnumerator CoroutinePulseAdditem()
    {
        activeColorLerp = true;
        Color[] fadeColor = new Color[2];
        fadeColor[1] = normalColor;
        fadeColor[0] = GUIManager.selectedCOLOR;

        // i runs 8 down to 1: even steps target the highlight, odd steps the button's original
        // colour, so eight targets 0.4 s apart (3.2 s) end back on the original colour.
        for (int i = 8; i > 0; i--)
        {
            int c = i % 2;
            destinationColor = fadeColor[c];
            yield return new WaitForSeconds(0.4f);
        }

        activeColorLerp = false;
    }

    void Update()
    {
        if (!activeColorLerp)
            return;

        ColorBlock colorBlock = itemButton.colors;
        // Same easing as GUIManager's pulse, slightly faster with t = deltaTime × 12.
        colorBlock.normalColor = Color.Lerp(colorBlock.normalColor, destinationColor, Time.deltaTime * 12);
        itemButton.colors = colorBlock;
    }


    public void SlideDown()
    {
        // Moves local y to -168 over 0.3 s; SlideUp returns it to 0.
        iTween.MoveTo(gameObject, iTween.Hash("y", -168, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
    }
    public void SlideUp()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
    }
}
