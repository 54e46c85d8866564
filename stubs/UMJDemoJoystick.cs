// Stand-in for UMJDemo_Joystick (the on-screen touch joystick script), written from the game's calls.
// While the pointer is held (Input.GetMouseButton(0)) the stick follows it; released, it rests at its default position.
using UnityEngine;

public class UMJDemo_Joystick : MonoBehaviour
{
	public Vector3 JSK_DefaultPosition;   // screen coordinates of the stick's centre (set by the host)
	public Vector3 JSK_CurrentPosition;
	public float JSK_TouchForce;

	void Update()
	{
		if (Input.GetMouseButton(0))
		{
			JSK_CurrentPosition = Input.mousePosition;
			JSK_TouchForce = Vector3.Distance(JSK_CurrentPosition, JSK_DefaultPosition);
		}
		else
		{
			JSK_CurrentPosition = JSK_DefaultPosition;
			JSK_TouchForce = 0;
		}
	}
}
