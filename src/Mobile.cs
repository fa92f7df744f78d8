/*
 * Turns player input into a Move vector and a Rotation vector. On the PC path it reads the
 * keyboard and mouse axes; otherwise it reads touches and virtual keys. UI code presses and
 * releases virtual keys through SetKey, SetKeyUp and SetKeyDown. Held keys stay listed until
 * released, while one-frame presses are removed at the end of that frame by a coroutine. Start
 * publishes the local or offline instance to Virtual, and other scripts such as MouseLook read
 * Rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Mobile : MonoBehaviour {
    public Vector2 Move;
    public Vector2 Rotation;
    List<KeyCode> getKeyDown = new List<KeyCode>(0);
    List<KeyCode> getKey = new List<KeyCode>(0);
    float halfScreen;
    public RuntimePlatform Runtime;
    public Transform tr;
    public PhotonView View;
    bool inNetwork;
    float Sensetivity;
    public bool NeedGameControl;
    public Transform HeadPoint;
	// Use this for initialization
	void Start () {

        // PlayerPrefs.GetFloat returns 0 when the key is absent, which makes touch rotation zero.
        Sensetivity = PlayerPrefs.GetFloat("Sensetivity");
        // Integer division, so an odd width rounds down (1081 gives 540); touches right of this
        // drive looking.
        halfScreen = Screen.width / 2;

        // Any mobile platform is forced onto the touch branch of Update, whatever value the
        // inspector set.
        if(Application.isMobilePlatform)
        {
            Runtime = RuntimePlatform.Android;
        }
        inNetwork = Virtual.inNetwork;
        // Another player's networked copy leaves this object's layer and has this script disabled,
        // so only its owner's input runs Update.
        if(inNetwork && !View.isMine)
        {
            gameObject.layer = 0;
        }

        if(!View.isMine && inNetwork)
        {
            enabled = false;

        }
       

        // Only the local or offline player registers its head point and this component in Virtual.
        if (View.isMine || !inNetwork)
        {
            Virtual.HeadPoint = HeadPoint;
            Virtual.mobile = this;
        }
    }

    /// <summary>
    /// Each axis is clamped to [-1, 1], e.g. (1.5, -0.3) becomes (1, -0.3).
    /// </summary>
    public void MovePlayer(Vector2 move)
    {
        if (move.x > 1)
            move.x = 1;
        else if (move.x < -1)
            move.x = -1;

        if (move.y > 1)
            move.y = 1;
        else if (move.y < -1)
            move.y = -1;
        Move = move;
       
    }

    public void EndMovePlayer()
    {
        Move = Vector2.zero;
    }
    /// <summary>
    /// Marks that the touch branch set the run value, so releasing LeftShift resets Move.y to 0
    /// once rather than every frame.
    /// </summary>
    bool LastRun;
	// Update is called once per frame
	void Update () {
        if(Runtime == RuntimePlatform.PC)
        {
            // GetKey here reads this class's virtual key list, not Input; holding shift ramps
            // Move.y at 15 per second up to a cap of 2, so from 1 it takes about 0.07 s.
            if(GetKey(KeyCode.LeftShift))
            {
                if(Move.y < 2)
                {
                    Move.y += Time.deltaTime * 15;
                }
                else
                {
                    Move.y = 2;
                }
              
            }
            else
            {
                Move.y = Input.GetAxis("Vertical");
            }
          
            Move.x = Input.GetAxis("Horizontal");
            Rotation.x = Input.GetAxis("Mouse X");
            Rotation.y = Input.GetAxis("Mouse Y");
        }
        else
        {

            if(GetKey(KeyCode.LeftShift))
            {
                Move.y = 2;
                LastRun = true;
            }
            else
            {
                if(LastRun)
                {
                    Move.y = 0;
                    LastRun = false;
                }
            }
            bool hasRotate = false;
            if(Input.touches.Length > 0)
            {
                // Touch look is accepted only when no game control gating is needed or the current
                // menu is the game menu.
                if((NeedGameControl && Virtual.GameControl.curMenu == GameMenu.Game) || !NeedGameControl)
                {
                    foreach(Touch touch in Input.touches)
                    {
                        // Only the first right-half touch counts; e.g. delta (20,0), deltaTime
                        // 0.02, sensitivity 1 gives Rotation (4,0).
                        if (touch.position.x > halfScreen)
                        {
                            hasRotate = true;
                            Rotation = touch.deltaPosition * Time.deltaTime*10*Sensetivity;
                            break;

                        }
                       
                    }
                }
            }
            // With no look touch, Rotation resets so the view stops turning.
            if(!hasRotate)
                Rotation = Vector2.zero;
        }
    }
    public bool GetKeyDown(KeyCode code)
    {
        if(getKeyDown.Count > 0 && getKeyDown.Contains(code))
        {
            return true;
        }
        return false;
    }
    public bool GetKey(KeyCode code)
    {
        if (getKey.Count > 0 && getKey.Contains(code))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Enum.Parse throws on a name that is not a KeyCode; a repeat press in the same frame is
    /// ignored, so one removal coroutine runs per key.
    /// </summary>
    public void SetKeyDown(string key)
    {
        KeyCode k = (KeyCode)System.Enum.Parse(typeof(KeyCode), key);
        if(!getKeyDown.Contains(k))
        {
            getKeyDown.Add(k);
            StartCoroutine(DeleteDown(k));
        }
    }

    IEnumerator DeleteDown(KeyCode c)
    {
        // Waiting for frame end lets Update in this frame still see the press.
        yield return new WaitForEndOfFrame();
        getKeyDown.Remove(c);
    }
    public void SetKey(string key)
    {
        KeyCode k = (KeyCode)System.Enum.Parse(typeof(KeyCode), key);
        if (!getKey.Contains(k))
        {
            getKey.Add(k);
           
        }
    }
    /// <summary>
    /// Removing a key that is not held does nothing.
    /// </summary>
    public void SetKeyUp(string key)
    {
        KeyCode k = (KeyCode)System.Enum.Parse(typeof(KeyCode), key);
        getKey.Remove(k);
    }
}
