/*
 * Tracks a left and a right control (keys A and L), keeping for each a held flag and the last edge
 * seen (Down or Up), updated from the keyboard every frame. MobileInput copies push states from
 * GameUI buttons instead, but Update calls only the keyboard methods.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    public static InputManager instance = null;

    [HideInInspector]
    public bool RightPressing;
    [HideInInspector]
    public bool LeftPressing;
    public EInputType currentType;

    [HideInInspector]
    public EPushState RightForceState = EPushState.None;
    [HideInInspector]
    public EPushState LeftForceState = EPushState.None;

    private void Awake()
    {
        // 확인
        if (instance == null)
        {
            // 내자신을 연결
            instance = this;
        }

        RightPressing = false;
        LeftPressing = false;
        
    }

    public void Update()
    {
        PcLeftInput();
        PcRightInput();
    }

	public void PcLeftInput()
    {
		// Key A drives the left side; PcRightInput reads L for the right side.
		if (Input.GetKeyDown (KeyCode.A)) 
		{
            LeftForceState = EPushState.Down;
			LeftPressing = true;
		} 
		else if (Input.GetKeyUp (KeyCode.A)) 
		{
            // A ForceState keeps its last edge until the next one; these methods never set it back
            // to None.
            LeftForceState = EPushState.Up;
            LeftPressing = false;
		}
    }

    public void PcRightInput()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            RightForceState = EPushState.Down;
            RightPressing = true;
        }
        else if (Input.GetKeyUp(KeyCode.L))
        {
            RightForceState = EPushState.Up;
            RightPressing = false;
        }
    }

    public void MobileInput()
    {
        // Without a GameUI in the scene the states are left as they are.
        if (GameUI.instance == null)
        {
            return;
        }

        RightForceState = GameUI.instance.RightBt.PushState;
        LeftForceState = GameUI.instance.LeftBt.PushState;
    }
}
