/*
 * Restricts one clip of an Animation component to the listed transforms, so it plays only on them
 * and, if recursive, their children.
 */
using UnityEngine;

public class AddMixingTransforms : MonoBehaviour
{
    public Animation animation;
    public AnimationClip animClip;

    public Transform[] mixTransforms = new Transform[0];

    public bool recursive;

    // Use this for initialization
    void Start ()
    {
        for (int i = 0; i < mixTransforms.Length; i++)
        {
            animation[animClip.name].AddMixingTransform(mixTransforms[i], recursive);
        }
    }
}
