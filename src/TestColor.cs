/*
 * On start, tints every slot of the attached Spine skeleton opaque red (R=1, G=0, B=0, A=1);
 * pressing Space replays the Animator's explosion1 state from its beginning.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System.Collections.Generic;

public class TestColor : MonoBehaviour 
{
	public string groupName;
	public List<string> slots = new List<string>();
	public Color color = new Color(0,0,0,1);

	void Start () 
	{
		changeColor();

	}

	void Update () {

		if (Input.GetKeyDown(KeyCode.Space))
		{
			GetComponent<Animator>().Play("explosion1",0,0);

		}
	}

	private void changeColor () 
	{
		SkeletonAnimation skelAnimation = this.GetComponent<SkeletonAnimation>();

		foreach (var slot in skelAnimation.skeleton.slots)
		{
			slot.R = 1;
			slot.G = 0;
			slot.B = 0;
			slot.A = 1;
		}
	}

	
}
