/*
 * On each frame, pressing key 0 loads scene 0, and keys 9 down to 5 load scenes 1 up to 5 by build
 * index.
 */
using UnityEngine;

public class ReloadLvl : MonoBehaviour
{
    void Update()
    {
        // The else-if chain loads at most one scene per frame, for the first listed key pressed;
        // for example, key 7 loads build index 3.
        if (Input.GetKeyDown("0"))
        {
            Application.LoadLevel(0);
        }
        else if (Input.GetKeyDown("9"))
        {
            Application.LoadLevel(1);
        }
        else if (Input.GetKeyDown("8"))
        {
            Application.LoadLevel(2);
        }
        else if (Input.GetKeyDown("7"))
        {
            Application.LoadLevel(3);
        }
        else if (Input.GetKeyDown("6"))
        {
            Application.LoadLevel(4);
        }
        else if (Input.GetKeyDown("5"))
        {
            Application.LoadLevel(5);
        }
    }
}
