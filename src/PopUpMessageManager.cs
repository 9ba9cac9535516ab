/*
 * Gives static access to one PanelMessage. It builds one from the Prefabs/UI/PanelMessage resource
 * when none is stored, or when the stored one was destroyed (Unity's null check catches that).
 * Every request goes to the panel's Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopUpMessageManager : MonoBehaviour {

    public static PopUpMessageManager instance;

    public static PanelMessage panelMessage;

    public static void OpenMessagePanel(bool withImage, string message, Sprite sprite = null, List<PanelMessage.Message> nextMessages = null, PanelMessage.MessageType type = PanelMessage.MessageType.Normal ) {
        if (panelMessage == null) {
            GameObject instanceGO = Instantiate(Resources.Load<GameObject>("Prefabs/UI/PanelMessage"));
            panelMessage = instanceGO.GetComponent<PanelMessage>();
        }

        panelMessage.Initialize(withImage, message, sprite, nextMessages, type);
    }
}
