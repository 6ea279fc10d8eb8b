/*
 * Button handlers that open the mail client for support and the app's store page, and only log a
 * message when running in the editor.
 */
using UnityEngine;

public class Contact : MonoBehaviour {

    public void Email () {
        Application.OpenURL ("mailto:support@mail.example");
    }

    public void Rate () {

        if (Application.isEditor) {
            Debug.Log ("Open Play Store");
        } else {
            Application.OpenURL ("market://details?id=com.TallaRa.wordgame");
        }
    }
}
