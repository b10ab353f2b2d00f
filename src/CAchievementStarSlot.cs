/*
 * Wraps one achievement star: set_visible shows or hides its filled "star" child.
 */
using UnityEngine;
public class CAchievementStarSlot : MonoBehaviour
{
	private GameObject star;
	private GameObject back;

	void Awake()
	{
		star = this.transform.Find("star").gameObject;
		back = this.transform.Find("back").gameObject;
	}

	public void set_visible(bool flag)
	{
		star.SetActive(flag);
	}
}
