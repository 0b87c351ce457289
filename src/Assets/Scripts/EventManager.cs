/*
 * Static hug events let components signal each other without holding references; the Trigger
 * methods invoke the subscribers and do nothing when there are none.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public delegate void HugAction();
    public static event HugAction OnHugged;

    public delegate void HugFinishedAction();
    public static event HugFinishedAction OnHugFinished;

    public static void TriggerHug() {
        OnHugged?.Invoke();
    }

    public static void TriggerHugFinished() {
        OnHugFinished?.Invoke();
    }
}
