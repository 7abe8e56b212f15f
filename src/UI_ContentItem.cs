/*
 * Base for list entries, holding title, detail, image, loader and key; Start shows the placeholder
 * when both image and placeholder are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ContentItem : MonoBehaviour {

    public Text content_text;
    public Text content_detail;
    public RawImage content_image;
    public Image loader;
    public Texture placeholder;
    public string key;

    /// <summary>
    /// Static, so one counter shared by every item.
    /// </summary>
    public static int cuncurrent = 0;

    void Start()
    {
        if(content_image != null && placeholder != null)
        {
            content_image.texture = placeholder;
        }
    }
}
