/*
 * Picks a random texture index at start and applies matching entries from two texture arrays to
 * one or two renderers. SyncTexture applies a given index by RPC, and RandomT stays readable by
 * other components.
 */
using UnityEngine;

public class RandomTex : MonoBehaviour
{
    public bool NeedRandom;
    public Texture[] Texture1;
    public Texture[] Texture2;
    public Renderer Render1;
    public Renderer Render2;
    public int RandomT;
    void Start()
    {
        if(NeedRandom)
        {
            RandomT = UnityEngine.Random.Range(0, Texture1.Length);
            Render1.material.mainTexture = Texture1[RandomT];
            if(Render2 != null)
            {
                // Indexed with a value drawn from Texture1's length.
                Render2.material.mainTexture = Texture2[RandomT];
            }
        }
    }
    [PunRPC]
    public void SyncTexture(int index)
    {
        Render1.material.mainTexture = Texture1[index];
        if (Render2 != null)
        {
            Render2.material.mainTexture = Texture2[index];
        }
    }
}
