/*
 * Drives the main menu scene: it switches panels through animator triggers, lets the player cycle
 * hair, face and camera viewpoints, and starts the mission load. It also fills clothing and weapon
 * dropdowns from the bought lists in Virtual.Save.GarantedSave. ShowDropDown and
 * ShowWeaponDropDown share one Droper, with dropId and WeaponChange recording which slot and which
 * kind of list it currently shows. SaveChange reads those two fields to write the selected entry
 * back into the save. LateUpdate eases the camera toward the chosen viewpoint each frame; while
 * Customize is active it also refreshes slot icons and ammo labels and writes the chosen hair and
 * face into the save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public CurMainMenu Menu;
    public Animator animator;
    public GameObject Loading;
    /// <summary>
    /// Handle for the scene load started by LoadMission, polled each frame for its progress.
    /// </summary>
    AsyncOperation Async;
    public Image LoadingState;
    public GameObject PlayerReady;

    [Header("Customize")]
    public string[] Hairs;
    public string[] Faces;
    /// <summary>
    /// curHair and curFace index into Hairs and Faces; LateUpdate copies those entries into the
    /// save while customizing.
    /// </summary>
    int curHair;
    int curFace;
    /// <summary>
    /// Yaw in degrees applied to PlayerRotator; AddRotation accumulates into it without wrapping.
    /// </summary>
    public float Rotate = 180;
    [Space(5)]
    public Text CurHair;
    public Text CurFace;
    [Space(5)]
    public Transform CameraPosition;
    public Transform[] CameraPositions;
    /// <summary>
    /// Index into CameraPositions that LateUpdate eases CameraPosition toward; ChangeCamera wraps
    /// it at both ends.
    /// </summary>
    int curCamera;
    [Space(10)]
    public Shop shop;
    public Droper DropDown;
    /// <summary>
    /// Options of the clothing dropdown in display order; SaveChange maps a selected index back to
    /// a cloth key through this list, so it must match what was added to the dropdown.
    /// </summary>
    List<string> Items = new List<string>(0);
    /// <summary>
    /// Visibility of the shared dropdown, applied in LateUpdate; dropId below is the slot it is
    /// editing.
    /// </summary>
    bool dropDownShowed;
    int dropId;
    public ClothSync ClothSyncer;
    public Transform PlayerRotator;
    public ClothChanger[] Changer;
    [Space(10)]
    public WeaponClass[] WeaponsInBase;
    public ClothChanger[] WeaponChangers;
    /// <summary>
    /// True when the shared dropdown lists weapons rather than cloths; decides which save array
    /// SaveChange writes.
    /// </summary>
    bool WeaponChange;
    public Image[] qualitySettings;
    public Color Seted;
    public Color Normal;
    public Slider Sensetivity;
    SaveLoader Save;
    /// <summary>
    /// Opens the clothing dropdown for slot id, or closes it when the same slot is clicked again
    /// while it is open and already lists cloths. Slot id maps to Cloths[id + 2], the same offset
    /// LateUpdate uses for the Changer icons, and the options are "None" followed by each bought
    /// cloth of the slot's ClothType.
    /// </summary>
    public void ShowDropDown(int id)
    {
        if (id != dropId || !dropDownShowed || WeaponChange)
        {
            DropDown.rect.anchoredPosition3D = Changer[id].position.anchoredPosition3D;
            dropId = id;
            DropDown.Dropdown.ClearOptions();
            Items.Clear();

            // A "None" entry always comes first, so index 0 selects no cloth for this slot.
            Items.Add("None");

            string CurCloth = Virtual.Save.GarantedSave.Cloths[id + 2];
            foreach (string str in Virtual.Save.GarantedSave.ClothBuyed)
            {
                if (str != "None")
                {
                    // Keeps only bought cloths whose ClothBase type matches this slot's ClothType.
                    if (ClothSyncer.GetClothBase(str).Type == Changer[id].ClothType)
                    {
                        Items.Add(str);
                    }
                }
            }
            // Finds the position of the cloth currently worn; e.g. Items = {None, A, B} with B
            // worn gives N = 2. If the cloth is not in the list, N ends at Items.Count.
            int N = 0;
            for (; N < Items.Count; N++)
            {
                if (CurCloth == Items[N]) { break; }
            }
            DropDown.Dropdown.AddOptions(Items);
            DropDown.Dropdown.value = N;
            dropDownShowed = true;
        }
        else
        {
            dropDownShowed = false;
        }
        // Marks the dropdown as showing cloths, so a later weapon click rebuilds it instead of
        // closing it.
        WeaponChange = false;
    }
    /// <summary>
    /// Weapon counterpart of ShowDropDown: slot id maps directly to Weapons[id], and the options
    /// are the whole WeaponBuyed array with no "None" entry and no type filter. It closes only when
    /// the same slot is clicked while the open dropdown already lists weapons.
    /// </summary>
    public void ShowWeaponDropDown(int id)
    {
        if (id != dropId || !dropDownShowed || !WeaponChange)
        {
            DropDown.rect.anchoredPosition3D = WeaponChangers[id].position.anchoredPosition3D;
            dropId = id;
            DropDown.Dropdown.ClearOptions();

            string CurWeapon = Virtual.Save.GarantedSave.Weapons[id];

            int N = 0;

            // Copied into a list for AddOptions; the order matches WeaponBuyed, which SaveChange
            // indexes directly.
            List<string> str = new List<string>(
                Virtual.Save.GarantedSave.WeaponBuyed);

            for (; N < str.Count; N++)
            {
                if (CurWeapon == str[N])
                {
                    break;
                }
            }

            DropDown.Dropdown.AddOptions(str);

            DropDown.Dropdown.value = N;
            dropDownShowed = true;
        }
        else
        {
            dropDownShowed = false;
        }
        WeaponChange = true;
    }
    /// <summary>
    /// Writes the selected dropdown index back to the slot recorded in dropId. Id must index the
    /// list last shown: Items for cloths, WeaponBuyed for weapons.
    /// </summary>
    public void SaveChange(int Id)
    {
        if (!WeaponChange)
        {
            Virtual.Save.GarantedSave.Cloths[dropId + 2] = Items[Id];
        }
        else
        {
            Virtual.Save.GarantedSave.Weapons[dropId] = Virtual.Save.GarantedSave.WeaponBuyed[Id];
        }
    }
    /// <summary>
    /// Turns the preview character by how * 10 degrees per second of frame time; e.g. how = 1 at 60
    /// fps adds about 0.17 degrees, so a continuous turn needs a call every frame.
    /// </summary>
    public void AddRotation(int how)
    {
        Rotate += how * Time.deltaTime * 10;
        PlayerRotator.rotation = Quaternion.Euler(new Vector3(0, Rotate, 0));
    }
    /// <summary>
    /// Looks up the display name of a shop item by its key through the Shop.
    /// </summary>
    string GetName(string Key)
    {
        return shop.FindItem(Key).Name;
    }
    private void Start()
    {
        // Picks a random loading-screen texture named "1" to "7" from Resources; the integer
        // Random.Range excludes its upper bound 8.
        Texture2D tex = (Texture2D)Resources.Load("" + UnityEngine.Random.Range(1, 8));
        LoadingImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        LoadingImage.color = Color.white;
        Save = Virtual.Save;
        // Restores normal time flow so deltaTime-based camera easing and rotation run at full
        // speed.
        Time.timeScale = 1;
        // Unknown saved hair or face names fall back to index 0.
        curHair = GetHairId(Virtual.Save.GarantedSave.Cloths[(int)ClothType.HairStyle]);
        curFace = GetFaceId(Virtual.Save.GarantedSave.Cloths[(int)ClothType.Face]);
        // On first launch, marks the game as started and stores a default sensitivity of 1.5. The
        // fallback of 2 in the read below applies only if the key is missing.
        if (PlayerPrefs.GetInt("Started") == 0)
        {
            PlayerPrefs.SetInt("Started", 1);
            PlayerPrefs.SetFloat("Sensetivity", 1.5f);
        }
        Sensetivity.value = PlayerPrefs.GetFloat("Sensetivity", 2);
    }
    /// <summary>
    /// Removes the save file under persistentDataPath and replaces the in-memory Save with a fresh
    /// SaveInfo; GarantedSave is not touched here.
    /// </summary>
    public void DeleteSave()
    {
        System.IO.File.Delete(Application.persistentDataPath + "/Save.ks");
        Virtual.Save.Save = new SaveInfo();
    }
    /// <summary>
    /// Stores the slider value under the same key Start reads back.
    /// </summary>
    public void ChangeSensetivity(float New)
    {
        PlayerPrefs.SetFloat("Sensetivity", New);
    }
    /// <summary>
    /// Linear search returning the index of a hair name, or 0 when absent, so curHair stays valid
    /// for a non-empty Hairs; GetFaceId works the same way over Faces.
    /// </summary>
    int GetHairId(string str)
    {
        for (int i = 0; i < Hairs.Length; i++)
        {
            if (Hairs[i] == str)
            {
                return i;
            }
        }
        return 0;
    }
    int GetFaceId(string str)
    {
        for (int i = 0; i < Faces.Length; i++)
        {
            if (Faces[i] == str)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns the first definition with that name, or null.
    /// </summary>
    WeaponClass GetWeaponBase(string str)
    {
        foreach (WeaponClass Class in WeaponsInBase)
        {
            if (Class.Name == str)
            {
                return Class;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns null when the save holds no weapon with that name; LateUpdate uses this to blank an
    /// empty weapon slot.
    /// </summary>
    WeaponInfo GetWeaponSave(string Name)
    {
        foreach (WeaponInfo Class in Save.Save.Weapons)
        {
            if (Class.Name == Name)
            {
                return Class;
            }
        }
        return null;
    }
    private void LateUpdate()
    {
        // Frame-rate dependent smoothing: each frame covers 15 * deltaTime of the remaining gap,
        // e.g. about 25% at 60 fps, so the camera eases in instead of snapping.
        CameraPosition.position = Vector3.Lerp(CameraPosition.position, CameraPositions[curCamera].position, Time.deltaTime * 15);
        CameraPosition.rotation = Quaternion.Lerp(CameraPosition.rotation, CameraPositions[curCamera].rotation, Time.deltaTime * 15);
        if (Menu == CurMainMenu.Customize)
        {
            CurHair.text = "" + (curHair + 1);
            CurFace.text = "" + (curFace + 1);
            DropDown.gameObject.SetActive(dropDownShowed);
            for (int i = 0; i < Changer.Length; i++)
            {
                // Changer i shows cloth slot Cloths[i + 2], matching the offset in ShowDropDown; a
                // key with no ClothBase clears the icon.
                ClothBase Class = ClothSyncer.GetClothBase(Virtual.Save.GarantedSave.Cloths[i + 2]);
                if (Class != null)
                {
                    Changer[i].Image.sprite = Class.Icon;
                }
                else
                {
                    Changer[i].Image.sprite = null;
                }
            }
            for (int i = 0; i < WeaponChangers.Length; i++)
            {
                // Class is dereferenced only when Info is non-null, so every weapon in the save
                // must also exist in WeaponsInBase. The label reads Ammo/HasAmmo.
                WeaponInfo Info = GetWeaponSave(Virtual.Save.GarantedSave.Weapons[i]);
                WeaponClass Class = GetWeaponBase(Virtual.Save.GarantedSave.Weapons[i]);
                WeaponChangers[i].AmmoInfo.enabled = Info != null && Class.NeedAmmoShow;
                if (Info != null)
                {
                    WeaponChangers[i].AmmoInfo.text = "" + Info.Ammo + "/" + Info.HasAmmo;
                    WeaponChangers[i].Image.sprite = Class.Texture2D;
                }
                else
                {
                    WeaponChangers[i].Image.sprite = null;
                }
            }

            // Writes the hair and face choice into the save every frame while customizing, so
            // ChangeHair and ChangeFace only need to move the indexes.
            Virtual.Save.GarantedSave.Cloths[(int)ClothType.HairStyle] = Hairs[curHair];
            Virtual.Save.GarantedSave.Cloths[(int)ClothType.Face] = Faces[curFace];
        }
        // Highlights the button of the active quality level; only levels 0 to 2 have buttons.
        for (int i = 0; i < 3; i++)
        {
            if (i == QualitySettings.GetQualityLevel())
            {
                qualitySettings[i].color = Seted;
            }
            else
            {
                qualitySettings[i].color = Normal;
            }
        }
    }
    /// <summary>
    /// Parses the menu name, which must match a CurMainMenu member exactly or Enum.Parse throws. It
    /// fires the matching animator trigger or action, records the result in Menu, and shows the
    /// preview character only for Customize.
    /// </summary>
    public void ChangeMenu(string NewMenu)
    {
        CurMainMenu CurMenu = (CurMainMenu)Enum.Parse(typeof(CurMainMenu), NewMenu);
        bool PlayerShow = false;
        switch (CurMenu)
        {
            case CurMainMenu.Options:
                animator.SetTrigger("ToOptions");
                break;
            case CurMainMenu.Multiplayer:
                animator.SetTrigger("ToMultiplayer");
                break;
            case CurMainMenu.Menu:
                animator.SetTrigger("ToMenu");
                break;
            case CurMainMenu.Shop:
                animator.SetTrigger("ToShop");
                break;
            case CurMainMenu.Customize:
                PlayerShow = true;
                animator.SetTrigger("ToCustomize");
                break;
            case CurMainMenu.Top:
                Virtual.Native.ShowLeaderboard();
                break;
            case CurMainMenu.Achivement:
                Virtual.Native.ShowAchivement();
                break;
            case CurMainMenu.Singleplayer:
                // Resets to the first viewpoint and shows the loading overlay before the async
                // scene load starts.
                curCamera = 0;
                Loading.SetActive(true);
                StartCoroutine(LoadMission());
                break;
            case CurMainMenu.Loading:
                Loading.SetActive(true);
                break;
            case CurMainMenu.Exit:
                Application.Quit();
                break;
        }
        Menu = CurMenu;
        PlayerReady.SetActive(PlayerShow);
    }
    /// <summary>
    /// Steps the camera index by one in the sign of how, wrapping around; e.g. with 3 positions,
    /// forward from 2 goes to 0 and back from 0 goes to 2. how = 0 does nothing.
    /// </summary>
    public void ChangeCamera(int how)
    {
        if (how > 0)
        {
            if (curCamera < CameraPositions.Length - 1)
            {
                curCamera++;
            }
            else
            {
                curCamera = 0;
            }
        }
        else if (how < 0)
        {
            if (curCamera > 0)
            {
                curCamera--;
            }
            else
            {
                curCamera = CameraPositions.Length - 1;
            }
        }
    }
    /// <summary>
    /// Same wrap-around stepping as ChangeCamera, over Hairs; the save picks up the new index on
    /// the next LateUpdate while customizing.
    /// </summary>
    public void ChangeHair(int how)
    {
        if (how > 0)
        {
            if (curHair < Hairs.Length - 1)
            {
                curHair++;
            }
            else
            {
                curHair = 0;
            }
        }
        else if (how < 0)
        {
            if (curHair > 0)
            {
                curHair--;
            }
            else
            {
                curHair = Hairs.Length - 1;
            }
        }
    }
    /// <summary>
    /// Same wrap-around stepping over Faces.
    /// </summary>
    public void ChangeFace(int how)
    {
        if (how > 0)
        {
            if (curFace < Faces.Length - 1)
            {
                curFace++;
            }
            else
            {
                curFace = 0;
            }
        }
        else if (how < 0)
        {
            if (curFace > 0)
            {
                curFace--;
            }
            else
            {
                curFace = Faces.Length - 1;
            }
        }
    }
    /// <summary>
    /// Loads "Mission1" asynchronously and copies its progress, from 0 to 1, into the loading bar
    /// fill each frame until the operation completes.
    /// </summary>
    IEnumerator LoadMission()
    {
        Async = SceneManager.LoadSceneAsync("Mission1");
        while (!Async.isDone)
        {
            LoadingState.fillAmount = Async.progress;
            yield return new WaitForEndOfFrame();
        }
        Async.allowSceneActivation = true;
    }
    /// <summary>
    /// LateUpdate recolours the quality buttons from the new level on the next frame.
    /// </summary>
    public void ChangeQuality(int id)
    {
        QualitySettings.SetQualityLevel(id);
    }
    public Image LoadingImage;
}
