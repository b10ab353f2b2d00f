/*
 * Passes taps on the "zone" child to the player controller as a UserTap input. Taps are ignored
 * while the game manager's state is NONE or the game is over.
 */
using UnityEngine;

public class CTouch : MonoBehaviour
{
	CPlayerController ref_controller;

	void Awake()
	{
		transform.Find( "zone" ).GetComponent< UIEventTrigger >().onPress.Add( new EventDelegate( this, "on_touch" ) );
		ref_controller = CSingletonMonobehaviour< CGameManager >.Instance.GetComponent< CPlayerController >();
	}

	void on_touch()
	{
		// 게임 동작 중이 아니거나 이미 게임이 끝났으면 무시
		if ( CSingletonMonobehaviour< CGameManager >.Instance.state == GameState.NONE || CSingletonMonobehaviour< CGameManager >.Instance.is_gameover )
			return;

		ref_controller.set_input( CPlayerController.InputType.UserTap );
	}
}
