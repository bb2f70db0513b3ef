// Stand-in for the 2D Toolkit's tk2dUIItem and tk2dUIBaseItemControl; plain replacement: there is no touch input,
// a tap is made with SimulateClick().
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnRelease;

    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    // Not tk2d API: what a finger tap on the item does. Nothing happens while the item is inactive or disabled,
    // or while its BoxCollider is disabled (a touch would not reach it).
    public void SimulateClick()
    {
        if (!enabled || !gameObject.activeInHierarchy)
            return;
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null && !box.enabled)
            return;
        if (OnDown != null) OnDown();
        if (OnRelease != null) OnRelease();
        if (OnUp != null) OnUp();
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
}
