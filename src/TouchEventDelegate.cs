/*
 * Callback for a touch: its index, its TouchType phase and its position.
 */
using UnityEngine;

public delegate void TouchEventDelegate(int touchIndex, TouchType touchType, Vector3 position);
