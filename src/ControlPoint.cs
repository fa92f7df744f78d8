/*
 * Checkpoint trigger: the first time an object tagged Player enters, it marks itself activated,
 * refreshes the autosave record, calls the Save methods and disables this component.
 */
using UnityEngine;

public class ControlPoint : MonoBehaviour
{
    public bool WasActivated;
    public int MyId;

    void OnTriggerEnter(Collider col)
    {
        if(!WasActivated)
        {
            if(col.tag == "Player")
            {
                WasActivated = true;
                Virtual.Loader.AutoSave();
                Virtual.Save.SaveGaranted();
                Virtual.Save.SavePlayerInfo();
                this.enabled = false;
            }
        }
    }
}
