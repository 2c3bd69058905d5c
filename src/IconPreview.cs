/*
 * On wake, creates one child UI Image for each sprite in icons, named icon0, icon1 and so on. The
 * icon field ends up holding only the last one created.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconPreview : MonoBehaviour
{
    public Sprite[] icons;
    GameObject icon;

    // Use this for initialization
    void Awake()
    {
        for(int i = 0; i < icons.Length; i++)
        {
            icon = new GameObject("icon" + i);
            icon.transform.SetParent(this.gameObject.transform);
            icon.AddComponent<RectTransform>();
            Image ig = icon.AddComponent<Image>();
            ig.sprite = icons[i];
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
