// Stand-in for the Kiip rewards SDK: a saved moment brings no reward, so onContentEvent is never raised. Only a test
// may set TestMomentReward: saveMoment then raises onContentEvent with it. A plain object (not a component) stands
// in for the SDK's scene instance, so Kiip.instance is always there.
using System;
using UnityEngine;

public class Kiip
{
    public class Content
    {
        public int quantity;
    }

    public static readonly Kiip instance = new Kiip();

    // Test hook: nothing in the program sets it.
    public static Content TestMomentReward;

    public static event Action<Content> onContentEvent;

    public DeviceOrientation interfaceOrientation;

    public bool shouldAutoRotate;

    public static void saveMoment(string momentId)
    {
        if (TestMomentReward != null && onContentEvent != null)
        {
            onContentEvent(TestMomentReward);
        }
    }
}
