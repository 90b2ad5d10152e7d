/*
 * Sets a 60 fps frame target and, on the two listed device models, insets this RectTransform's top
 * edge by 44 units.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRectLayout : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 60;

        if (SystemInfo.deviceModel == "iPhone10,3" || SystemInfo.deviceModel == "iPhone10,6")
        {
            RectTransform transform = this.transform as RectTransform;

            transform.offsetMin = new Vector2(0, 0);
            transform.offsetMax = new Vector2(0, -44);
        }
    }
}
