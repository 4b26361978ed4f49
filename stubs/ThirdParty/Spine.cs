// Stand-in for the Spine runtime (spine-csharp's Skeleton and Slot; spine-unity's
// SkeletonAnimation and the older global SkeletonAnimator): a skeleton that holds its slots and
// takes a skin. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		public List<Slot> slots = new List<Slot>();

		public void SetSkin(string skinName) { }
	}

	public class Slot
	{
		public float R = 1, G = 1, B = 1, A = 1;
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		[System.NonSerialized] public Spine.Skeleton skeleton = new Spine.Skeleton();
	}
}

public class SkeletonAnimator : MonoBehaviour
{
	[System.NonSerialized] public Spine.Skeleton skeleton = new Spine.Skeleton();
	public string initialSkinName;

	void Awake()
	{
		if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
	}
}
