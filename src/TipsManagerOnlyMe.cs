/*
 * Shows or hides a loading panel and spins its card for as long as the panel is shown.
 */
using UnityEngine;

public class TipsManagerOnlyMe : MonoBehaviour
{
    public static TipsManagerOnlyMe instance;
    public GameObject loadingTips;
    public GameObject loadingCard;
    public GameObject loadingCardFront;
    public GameObject loadingCardBack;
  
    private bool isloadingCardRotate;
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (isloadingCardRotate)
            LoadingCardRotate();
    }

    public void LoadingImageTip(bool active)
    {
        loadingTips.SetActive(active);

        if (active)
            isloadingCardRotate = true;
        else
            isloadingCardRotate = false;
    }

    private void LoadingCardRotate()
    {
        // Turns 1.5 degrees per frame about the vertical axis. At the 30 fps that SettingCtr
        // requests, that is 45 degrees a second, or a full turn in 8 seconds.
        loadingCard.transform.Rotate(Vector3.up, 1.5f);
    }
    
    /// <summary>
    /// Shows exactly one of the front and back objects.
    /// </summary>
    private void SetLoadingCardUpOrDown(bool isfront)
    {
        if (isfront)
        {
            loadingCardFront.SetActive(true);
            loadingCardBack.SetActive(false);
        }
        else
        {
            loadingCardFront.SetActive(false);
            loadingCardBack.SetActive(true);
        }
    }
}
