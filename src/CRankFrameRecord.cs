/*
 * Shows three ranking values in the first, second and third labels, taking either numbers or
 * ready-made text.
 */
using UnityEngine;
using GameServer.Models.Ranking;

public class CRankFrameRecord : MonoBehaviour {

	UILabel label_first;
	UILabel label_second;
	UILabel label_third;

	void Awake()
	{
		label_first = transform.Find("1st").GetComponent<UILabel>();
		label_second = transform.Find("2nd").GetComponent<UILabel>();
		label_third = transform.Find("3rd").GetComponent<UILabel>();
	}
	
	public void refresh(int rank1, int rank2, int rank3)
	{
		label_first.text = rank1.ToString();
		label_second.text = rank2.ToString();
		label_third.text = rank3.ToString();
	}

	public void refresh(string rank1, string rank2, string rank3)
	{
		label_first.text = rank1;
		label_second.text = rank2;
		label_third.text = rank3;
	}

	/// <summary>
	/// Only the first label's color changes: one hex color for the player's own row and another for
	/// everyone else. The second and third labels keep their colors.
	/// </summary>
	public void refresh_font_color(bool is_mine)
	{
		if (is_mine) {
			label_first.color = CMirotraUtility.hexToColor("760000FF");
			
		} else {
			label_first.color = CMirotraUtility.hexToColor("FF6C00FF");
			
		}
	}
}
