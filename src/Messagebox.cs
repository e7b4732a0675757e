/*
 * Shows a modal dialog with a title, body text and either an OK button or Yes/No buttons, and runs
 * the matching callback when the player answers. Dialogs can also be queued with AddMessagebox and
 * shown one after another by a coroutine that waits on the static _WaitingForInput flag, which the
 * answer handlers clear. The static _HideNow flag decides whether an answer closes the dialog. The
 * queue turns it off for every entry but the last, so the panel stays up between entries. Showing
 * blocks input through LoadingManager and hides the main UI, and hiding reverses both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Messagebox : MonoBehaviour {
    public enum MessageboxButtons {
        Ok,
        YesNo
    }

    /// <summary>
    /// Callbacks take no arguments, and a null one is skipped when its button is pressed.
    /// </summary>
    public delegate void MessageboxCallback ();
    protected static bool _WaitingForInput;
    protected static bool _Cancel;

    [SerializeField]
    protected GameObject messageboxBaseObject;

    [SerializeField]
    protected Button btnOk, btnYes, btnNo;
    [SerializeField]
    protected Text textTitle, textBase;

    protected MessageboxCallback acceptCallback;
    protected MessageboxCallback declineCallback;

    protected List<MessageBoxContent> listMessageboxes;

    protected static bool _HideNow = false;

    /// <summary>
    /// Searches the scene on every access and returns whichever Messagebox FindObjectOfType finds,
    /// or null if none is loaded.
    /// </summary>
    public static Messagebox messagebox {
        get {
            return FindObjectOfType<Messagebox>();
        }
    }

    // Use this for initialization
    void Start () {
        // The queue is created here, so AddMessagebox works only after Start has run. Hiding at
        // startup also resets the buttons and the LoadingManager UI state.
        listMessageboxes = new List<MessageBoxContent>();
        ClearVars();
        HandleMessagebox(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void AddMessagebox(string p_title, string p_base, MessageboxButtons p_msgBtns, MessageboxCallback p_acceptCallback, MessageboxCallback p_declineCallback) {
        listMessageboxes.Add(new MessageBoxContent(p_title, p_base, p_msgBtns, p_acceptCallback, p_declineCallback));
    }

    public void ShowAllCachedMessageBoxes() {
        StartCoroutine(DoShowAllCachedMessageBoxes());
    }

    IEnumerator DoShowAllCachedMessageBoxes() {
        int index = 0;
        // A cancel left from an earlier run, such as one answered on its last entry, is dropped.
        _Cancel = false;
        // By index, so entries added while the queue runs are shown in this run too.
        while (index < listMessageboxes.Count) {
            MessageBoxContent msgBox = listMessageboxes[index];
            if (_Cancel) {
                _Cancel = false;
                HandleMessagebox(false);
                break;
            } else {
                ShowMessagebox(msgBox.title, msgBox.content, msgBox.msgBoxButtons, msgBox.callBackAccept, msgBox.callBackDecline);
            }
            // Disable the "Hideing" part of the messagebox unless this is the last element
            if(index < listMessageboxes.Count - 1) {
                _HideNow = false;
                _WaitingForInput = true;
            }
            while (_WaitingForInput) {
                yield return new WaitForEndOfFrame();
            }
            index++;
        }
        // Clearing happens only after the loop ends.
        listMessageboxes.Clear();
    }

    public void ShowMessagebox(string p_title, string p_base, MessageboxButtons p_msgBtns, MessageboxCallback p_acceptCallback = null, MessageboxCallback p_declineCallback = null) {
        // Set to true so that a directly shown dialog closes on answer. The queue turns it off
        // after this call for entries that are not the last.
        _HideNow = true;
        // Title and body are shown in upper case.
        textTitle.SetText(p_title.ToUpper(), true);
        textBase.SetText(p_base.ToUpper(), true);
        acceptCallback = p_acceptCallback;
        declineCallback = p_declineCallback;
        bool isYesNoMsgBox = p_msgBtns == MessageboxButtons.YesNo;
        btnOk.gameObject.SetActive(p_msgBtns == MessageboxButtons.Ok);
        btnYes.gameObject.SetActive(isYesNoMsgBox);
        btnNo.gameObject.SetActive(isYesNoMsgBox);
        HandleMessagebox(true);
    }

    public void CancelCachedMessageboxes() {
        // Only read at the top of the queue loop, so the dialog now on screen still needs an
        // answer before the queue closes.
        _Cancel = true;
    }

    public void MessageAccept() {
        FindObjectOfType<SoundManager>().PlaySound(0);
        // The callback runs before the callbacks are cleared and before the dialog is hidden.
        if (acceptCallback != null) {
            acceptCallback();
        }
        ClearVars();
        // False while a queued entry that is not the last is up. The panel stays visible for the
        // next entry, and only _WaitingForInput is released.
        if(_HideNow) {
            ClearButtons();
            HandleMessagebox(false);
        }
    }

    public void MessageDecline() {
        FindObjectOfType<SoundManager>().PlaySound(1);
        if (declineCallback != null) {
            declineCallback();
        }
        ClearVars();
        if (_HideNow) {
            ClearButtons();
            HandleMessagebox(false);
        }
    }

    /// <summary>
    /// Restores the default layout, with Yes and No visible and OK hidden.
    /// </summary>
    void ClearButtons() {
        btnOk.gameObject.SetActive(false);
        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
    }

    void ClearVars() {
        acceptCallback = null;
        declineCallback = null;
        _WaitingForInput = false;
    }

    void HandleMessagebox(bool p_show) {
        if(messageboxBaseObject) {
            messageboxBaseObject.SetActive(p_show);
        }
        LoadingManager.HandleUIBlockade(p_show);
        LoadingManager.HandleMainUI(!p_show);

        // Hiding always drops pending callbacks and releases any queue wait.
        if (!p_show) {
            ClearVars();
            ClearButtons();
        }
    }

    /// <summary>
    /// One queued dialog, stored by AddMessagebox and passed to ShowMessagebox when its turn comes.
    /// </summary>
    protected struct MessageBoxContent{
        public string title;
        public string content;
        public MessageboxButtons msgBoxButtons;
        public MessageboxCallback callBackAccept;
        public MessageboxCallback callBackDecline;

        public MessageBoxContent(string p_title, string p_cotent, MessageboxButtons p_btns, MessageboxCallback p_callBackAccept, MessageboxCallback p_callBackDecline) {
            this.title = p_title;
            this.content = p_cotent;
            this.msgBoxButtons = p_btns;
            this.callBackAccept = p_callBackAccept;
            this.callBackDecline = p_callBackDecline;
        }
    }
}
