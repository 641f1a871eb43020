/*
 * Refreshes the player HUD each frame from the controller: the ammo counter and weapon icon for
 * the selected weapon, a radial health ring tinted between two colours, and an ammo strip picked
 * from a texture array. ShowPickupObject displays a pickup banner that a coroutine hides two
 * seconds later. Nothing is updated while PController is unset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TPSA_PlayerGUI : MonoBehaviour
{

    public static TPSA_PlayerGUI Instance;

    public TPSA_PlayerController PController;
    public Text Bullets;
    public RawImage Weapon;
    public Texture[] WeaponBullets;
    public RawImage WeaponBulletsSource;
    [SerializeField]
    private Image HealthCircle;
    [SerializeField]
    private Color start;
    [SerializeField]
    private Color end;

    public GameObject itemPrefab;
    public GameObject ItemsContainer;
    public RawImage PickupMessage;
    public RawImage PickupMessageTexture;
    public Text PickupMessageObjectName;
    void Awake(){
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // A radial fill from origin 0, the bottom, lets fillAmount work as a 0 to 1 health arc.
        HealthCircle.type = Image.Type.Filled;
        HealthCircle.fillMethod = Image.FillMethod.Radial360;
        HealthCircle.fillOrigin = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (PController == null)
        {
            return;
        }

      

        if (PController.PWController.CurrentSelectedWeapon != null)
        {
            TPSA_WeaponController pWc = PController.PWController;
            int bLeft = pWc.CurrentSelectedWeapon.BulletsLeft;
            // The counter shows rounds left against BulletBoxCount times MaxBullets; e.g. 5 left
            // with 2 boxes of 7 reads "5 / 14".
            int bMax = pWc.CurrentSelectedWeapon.BulletBoxCount * pWc.CurrentSelectedWeapon.MaxBullets;
            Bullets.text = bLeft.ToString() + " / " + bMax.ToString();

            if (pWc.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None)
            {
                Bullets.enabled = false;
            }
            else {
                Bullets.enabled = true;
            }

            if (pWc.CurrentSelectedWeapon.WeaponGUI != null)
            {
                Weapon.enabled = true;
                Weapon.texture = pWc.CurrentSelectedWeapon.WeaponGUI;
            }else {
                // Without a WeaponGUI texture both icon and counter are hidden, overriding the
                // BulletType check above.
                Bullets.enabled = false;
                Weapon.enabled = false;
            }
        
        }
        else {
            Weapon.texture = null;
            Weapon.enabled = false;
            Bullets.enabled = false;
        }

        HealthCircle.fillAmount = PController.Health / PController.MaxHealth;
        // Color.Lerp clamps its factor to 0..1, so health above MaxHealth gives the end colour and
        // health below zero gives the start colour.
        HealthCircle.color = Color.Lerp(start, end, PController.Health / PController.MaxHealth);
        if (Bullets.enabled)
        {
            ShowBullets();
        }else if (WeaponBullets.Length > 0) {
            WeaponBulletsSource.texture = WeaponBullets[0];
        }
    }

    void ShowBullets() { 
        if(WeaponBullets.Length > 0){
            // The index counts all rounds, loaded plus BulletBoxCount times MaxBullets, clamped to
            // the array; e.g. 3 left, 7 max and 1 box give 10, and with 8 textures index 7 is
            // shown.
            int TotalBulletsLeft = PController.PWController.CurrentSelectedWeapon.BulletsLeft + (PController.PWController.CurrentSelectedWeapon.MaxBullets * PController.PWController.CurrentSelectedWeapon.BulletBoxCount);
            if(TotalBulletsLeft >= WeaponBullets.Length){
                TotalBulletsLeft = WeaponBullets.Length - 1;
            }

            if(TotalBulletsLeft < 0){
                TotalBulletsLeft = 0;
            }

            WeaponBulletsSource.texture = WeaponBullets[TotalBulletsLeft];
        }
    }

    public void ShowPickupObject(Texture tex, string name){
        PickupMessage.gameObject.SetActive(true);
        PickupMessage.enabled = true;
        PickupMessageTexture.texture = tex;
        PickupMessageObjectName.text = name;
        StartCoroutine(showPickupMessage());
    }

    IEnumerator showPickupMessage(){
        yield return new WaitForSeconds(2f);
        PickupMessage.enabled = false;
        PickupMessage.gameObject.SetActive(false);
    }
}
