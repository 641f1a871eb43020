// Stand-in for the Easy Touch Controls joystick (written for this project); the host sets the axis values (-1..1).
using System;
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
	public ETCAxis axisX = new ETCAxis();
	public ETCAxis axisY = new ETCAxis();
}

[Serializable]
public class ETCAxis
{
	public float axisValue;
}
