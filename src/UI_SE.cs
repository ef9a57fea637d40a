/*
 * Loads three sound effects, se/se0 to se/se2, in Awake, and plays one by index through this
 * object's AudioSource.
 */
using UnityEngine;

public class UI_SE:MonoBehaviour
{
    public static AudioSource source;
    public static AudioClip[] clips=new AudioClip[3];

    void Awake()
    {
        source=GetComponent<AudioSource>();
        for(int i=0;i<clips.Length;i++)
        {
            clips[i]=Resources.Load<AudioClip>("se/se"+i);
        }
    }

    public static void SE(int no)
    {
        source.PlayOneShot(clips[no]);
    }
}
