/*
 * Declares only state: a static Instance slot, two popup flags and a bool callback.
 */
using UnityEngine;

public class AdColonyManager : MonoBehaviour
{

    public static AdColonyManager Instance;
    public bool prePopup = false;
    public bool postPopup = false;

    System.Action<bool> post;
}
