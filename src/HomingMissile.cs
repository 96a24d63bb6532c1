/*
 * Missile subclass that tags itself as a homing missile when Unity starts it.
 */
using System;
using UnityEngine;

public class HomingMissile : Missile
{
    private void Start()
    {
        this.type = Type.HomingMissile;
    }
}
