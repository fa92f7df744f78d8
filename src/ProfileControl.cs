/*
 * Each frame, while the image still shows its starting sprite, this waits for a Google Play player
 * with an icon, then shows the panel and fills in the icon and name; until then the panel stays
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileControl : MonoBehaviour
{

    public Image PlayerImg;
    public Text Username;
    public GameObject All;

    /// <summary>
    /// Set in Start; matching it means no icon has been loaded yet.
    /// </summary>
    Sprite placeholderSprite;
    void Start()
    {
        placeholderSprite = PlayerImg.sprite;
    }

    void Update()
    {
        // Once a created sprite replaces the placeholder, this check fails and loading never
        // repeats.
        if (PlayerImg.sprite == placeholderSprite)
        {

            if (GooglePlayManager.Instance.player != null && GooglePlayManager.Instance.player.hasIconImage)
            {
                All.SetActive(true);
                PlayerImg.sprite = Sprite.Create(GooglePlayManager.Instance.player.icon, new Rect(0, 0, Virtual.Native.Sprite.width, Virtual.Native.Sprite.height), Vector2.zero);
                Username.text = GooglePlayManager.Instance.player.name;

            }
            else
            {
                All.SetActive(false);
            }
        }
    }
}
