/*
 * Plays legacy Animation clips on a list of objects when a collider that the base rules accept
 * enters. Each Info holds an Animation, a clip and a scene path. Start calls Init, which resolves
 * a missing Animation from that path with GameObject.Find. Apply makes each entry's clip the
 * default and plays it. Two inspector menu helpers fill the list from the parent's Animations and
 * record their paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerControlledAnimation : TriggerControlledBase
{
    [System.Serializable]
    public class Info
    {
        /// <summary>
        /// Filled by SetPath from the bound Animation, and empty when none is bound. Init reads it
        /// only when animation is null.
        /// </summary>
        public string path;
        public Animation animation;
        public AnimationClip animation_clip;

        public Info(Animation _animation, AnimationClip _animation_clip)
        {
            animation = _animation;
            animation_clip = _animation_clip;
        }

        public void Init()
        {
            if (animation == null)
            {
                // GameObject.Find returns only active objects, so an inactive target stays
                // unresolved.
                GameObject go = GameObject.Find(path);
                if (go)
                {
                    animation = go.GetComponent<Animation>();
                }
            }
        }

        public void SetPath()
        {
            path = (animation != null) ? Util.GetSceneGameObjectPath(animation.gameObject) : string.Empty;
        }
    }

    public List<Info> list_infos = new List<Info>();

    /// <summary>
    /// The ContextMenu attribute lets Start also be run from the inspector menu.
    /// </summary>
    [ContextMenu("Init")]
    void Start()
    {
        int nCount = list_infos.Count;
        for (int i = 0; i < nCount; ++i)
        {
            list_infos[i].Init();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only entry 0 is checked here. Later entries missing a part are skipped silently in
        // PlayAnimation.
        if (false == IsPossible(other) || 0 == list_infos.Count || null == list_infos[0].animation || null == list_infos[0].animation_clip)
        {
            return;
        }

        OnTrigger();
    }

    protected override void Apply()
    {
        int nCount = list_infos.Count;
        for (int i = 0; i < nCount; ++i)
        {
            PlayAnimation(list_infos[i].animation, list_infos[i].animation_clip);
        }
    }

    void PlayAnimation(Animation animation, AnimationClip animation_clip)
    {
        if (animation == null || animation_clip == null)
        {
            return;
        }

        animation.Play();
        AnimationClip clip = animation.clip;
        // The old default clip is removed from the component unless it is already the target clip.
        if (clip != null && clip != animation_clip)
        {
            animation.RemoveClip(clip);
        }
        // The clip is added under its own name and made the default, so the parameterless Play
        // starts it.
        animation.AddClip(animation_clip, animation_clip.name);
        animation.clip = animation_clip;
        animation.Play();
    }

    [ContextMenu("OpenDoor Setting")]
    public void SetOpenDoor()
    {
        if (transform.parent == null)
        {
            return;
        }

        Animation[] animations = transform.parent.gameObject.GetComponentsInChildren<Animation>(true);
        if (animations == null || animations.Length == 0)
        {
            return;
        }

        list_infos.Clear();

        for (int i = 0, nLength = animations.Length; i < nLength; ++i)
        {
            Animation animation = animations[i];
            AnimationClip animation_clip = null;

            if (animation == null)
            {
                continue;
            }

            if (animation.gameObject.name.Contains("_R_"))
            {
                animation_clip = Resources.LoadAssetAtPath<AnimationClip>("Assets/ArtData/Entity/MO_PR/Action/Metalbar01/MO_PR_PR_Metalbar01_RightRotationOpen_Legacy.anim");
            }
            else if (animation.gameObject.name.Contains("_L_"))
            {
                animation_clip = Resources.LoadAssetAtPath<AnimationClip>("Assets/ArtData/Entity/MO_PR/Action/Metalbar01/MO_PR_PR_Metalbar01_LeftRotationOpen_Legacy.anim");
            }
            else
            {
                animation_clip = Resources.LoadAssetAtPath<AnimationClip>("Assets/ArtData/Entity/MO_PR/Action/Metalbar01/MO_PR_PR_Metalbar01_MoveDown_Legacy.anim");
            }

            list_infos.Add(new Info(animation, animation_clip));
        }
    }

    [ContextMenu("SetPath")]
    public void SetPath()
    {
        int nCount = list_infos.Count;
        for (int i = 0; i < nCount; ++i)
        {
            list_infos[i].SetPath();
        }
    }
}
