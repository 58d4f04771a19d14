/*
 * Spine animation contract with three bone-update events, a LateUpdate call and a Skeleton. Each
 * delegate receives an ISkeletonAnimation.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public interface ISkeletonAnimation
{
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;

    void LateUpdate();

    Skeleton Skeleton { get; }
}
public delegate void UpdateBonesDelegate(ISkeletonAnimation skeletonRenderer);
