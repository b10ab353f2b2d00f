/*
 * Wait button shown while no survival ticket is available. show restarts a coroutine that rewrites
 * the label every frame with the survival state's remaining time, formatted by convert_to_time_v3.
 * Deactivating the object stops that coroutine, so show must be called again after it is
 * reactivated.
 */
using UnityEngine;
using System.Collections;

public class CSurvivalWaitButton : MonoBehaviour {

	private UILabel label_time;

	private void Awake () 
	{
		label_time = transform.Find("Label").GetComponent<UILabel>();
	}
	//-------------------------------------------------------------
	public void show()
	{
		StopAllCoroutines();
		StartCoroutine(routine_update());
	}
	//-------------------------------------------------------------
	private void refresh_time()
	{
		label_time.text = CMirotraUtility.convert_to_time_v3(CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.remain_time);
	}
	//-------------------------------------------------------------
	private IEnumerator routine_update()
	{
		while(true)
		{
			this.refresh_time();
			yield return null;
		}
	}
}
