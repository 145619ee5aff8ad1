/*
 * Popup that fades in with an optional callback. Accepting stores a flag under
 * notificationStorageKey if the toggle is on, fades out, and then runs the callback passed to the
 * latest Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour {

    public Toggle toggle;
    public const string notificationStorageKey = "notificationStorageKey";

    private SmoothShow smoothShow;
    private SimpleCommand callback;

    private void Awake () {

        smoothShow = GetComponent<SmoothShow>();
    }

    public void Show(SimpleCommand callback = null)
    {

        smoothShow.Show(true);
        this.callback = callback;
    }

    public void OnAcceptClick()
    {

        if(toggle.isOn)
            GameManager.PersistentStorage.SetItem(notificationStorageKey, true);

        smoothShow.Show(false);

        if(callback != null)
        {
            callback();
        }
    }
}
