// Stand-in for EasyTouch/EasyJoystick: MovingJoystick, the event data of a joystick move.
using UnityEngine;

public class MovingJoystick
{
    public string joystickName;
    public Vector2 joystickAxis;
    public Vector2 joystickValue;
}
