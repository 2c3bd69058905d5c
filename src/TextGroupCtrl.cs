using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label whose Text shows ResourcePool's text of TextIndex, in the machine's language.
/// </summary>
public class TextGroupCtrl : MonoBehaviour
{
    [SerializeField] private int TextIndex = 0;

    // Use this for initialization
    void Start()
    {
        ResourcePool MyResource = new ResourcePool();
        string StrText = MyResource.GetInstance().GetText(TextIndex);

        // A null text leaves the label as it is.
        if (StrText != null)
        {
            GetComponent<Text>().text = StrText;
        }
    }

    public int GetIndex()
    {
        return TextIndex;
    }
}
