/*
 * Drives the player HUD each frame from the player controller's state. It shows the selected
 * weapon's icon and a loaded-over-reserve ammo count, picks an ammo strip image indexed by total
 * rounds, and fills a radial health ring whose colour blends from one colour to another as health
 * rises. It also shows a timed pickup banner on request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TPSA_PlayerGUI : MonoBehaviour
{


    /// <summary>
    /// Static access point set in Awake, so pickup code can call ShowPickupObject without holding a
    /// reference.
    /// </summary>
    public static TPSA_PlayerGUI Instance;

    public TPSA_PlayerController PController;

    public Text Bullets;
    public RawImage Weapon;

    public Texture[] WeaponBullets;
    public RawImage WeaponBulletsSource;

    [SerializeField]
    private Image HealthCircle;

    [SerializeField]
    private Color start, end;

    public GameObject itemPrefab;

    public GameObject ItemsContainer;

    public RawImage PickupMessage;
    public RawImage PickupMessageTexture;
    public Text PickupMessageObjectName;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        // Turns the health image into a radial 360-degree fill starting at the left, so fillAmount
        // below reads as a fraction of the full circle.
        HealthCircle.type = Image.Type.Filled;
        HealthCircle.fillMethod = Image.FillMethod.Radial360;
        HealthCircle.fillOrigin = (int)(Image.OriginHorizontal.Left);
    }
	
	// Update is called once per frame
	void Update () {

        // Without a controller there is nothing to display, and every later read would need it.
        if (PController == null)
        {
            return;
        }

        if (PController.PWController.CurrentSelectedWeapon != null)
        {
            TPSA_WeaponController WController = PController.PWController;

            int BulletsLeft = WController.CurrentSelectedWeapon.BulletsLeft;
            // The reserve is whole boxes times the magazine size. For example, 2 boxes of 7 rounds
            // gives 14, and with 5 loaded the text reads "5 / 14".
            int BulletsLeftTotal = (WController.CurrentSelectedWeapon.BulletBoxCount * WController.CurrentSelectedWeapon.MaxBullets);

            Bullets.text = BulletsLeft.ToString() + " / " + BulletsLeftTotal.ToString();

            if (WController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None)
            {
                Bullets.enabled = false;
            } else
            {
                Bullets.enabled = true;
            }

            // A weapon without a GUI texture hides both the icon and the counter, even when it
            // uses bullets.
            if (WController.CurrentSelectedWeapon.WeaponGUI != null)
            {
                Weapon.enabled = true;
                Weapon.texture = WController.CurrentSelectedWeapon.WeaponGUI;
            }
            else
            {
                Bullets.enabled = false;
                Weapon.enabled = false;
            }
        } else
        {
            Weapon.texture = null;
            Weapon.enabled = false;
            Bullets.enabled = false;
        }

        // The result is used both as the ring fill and as the colour blend: 0 gives the start
        // colour and 1 gives the end colour.
        float healthFraction = PController.Health / PController.MaxHealth;

        HealthCircle.fillAmount = healthFraction;

        HealthCircle.color = Color.Lerp(start, end, healthFraction);

        // While the counter is hidden, the strip falls back to its first texture, provided any are
        // assigned.
        if (Bullets.enabled == true)
        {
            ShowBullets();
        } else if (WeaponBullets.Length > 0)
        {
            WeaponBulletsSource.texture = WeaponBullets[0];
        }
    }

    /// <summary>
    /// Shows the bullets.
    /// </summary>
    private void ShowBullets()
    {
        if (WeaponBullets.Length > 0)
        {
            // Uses loaded plus reserve rounds as the texture index. For example, 5 + 14 = 19 with
            // 10 textures is clamped to index 9, and a negative total is clamped to 0.
            int BulletsLeft = PController.PWController.CurrentSelectedWeapon.BulletsLeft + (PController.PWController.CurrentSelectedWeapon.MaxBullets * PController.PWController.CurrentSelectedWeapon.BulletBoxCount);
            if (BulletsLeft >= WeaponBullets.Length)
            {
                BulletsLeft = WeaponBullets.Length - 1;
            }

            if (BulletsLeft < 0)
            {
                BulletsLeft = 0;
            }
            WeaponBulletsSource.texture = WeaponBullets[BulletsLeft];
        }
    }


    /// <summary>
    /// Shows the pickup object.
    /// </summary>
    /// <param name="tex">Tex.</param>
    /// <param name="name">Name.</param>
    public void ShowPickupObject(Texture tex, string name)
    {
        PickupMessage.gameObject.SetActive(true);
        PickupMessage.enabled = true;
        PickupMessageTexture.texture = tex;
        PickupMessageObjectName.text = name;
        // Each call starts its own two-second timer that then hides the banner.
        StartCoroutine(showPickupMessage());
    }

    /// <summary>
    /// Shows the pickup message.
    /// </summary>
    /// <returns>The pickup message.</returns>
    private IEnumerator showPickupMessage()
    {
        yield return new WaitForSeconds(2.0f);
        PickupMessage.enabled = false;
        PickupMessage.gameObject.SetActive(false);
    }
}
