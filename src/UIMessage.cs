/*
 * Singleton that queues three kinds of popups (drop-down messages, alerts and yes/no
 * confirmations) and shows the head of each queue one at a time. Each queue is an EventList whose
 * Add and RemoveAt raise OnChange, and the matching DoShow method runs on every change and shows
 * the head only if that popup is not already visible. Closing a popup removes its head, which
 * triggers showing the next entry. The static Show methods reach the queues through Instance, so
 * Awake must have run first.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIMessage : MonoBehaviour
{
    public enum ConformEnum { OK, Cancel }
    public static bool mIsDirty = true;
    protected static UIMessage m_Instance;
    public static UIMessage Instance { get { return m_Instance; } }

    public UITweener DropDownMessageTweener;
    public UILabel DropDownMessageLabel;

    public GameObject Alert;
    public UILabel AlertLabel;

    public GameObject Conform;
    public UILabel ConformLabel;

    public AudioClip alertAudio;
    public AudioClip conformAudio;

    public GameObject Progressing;

    class MessageModel
    {
        public string msg;
        public string ok;
        public string cancel;
        public System.Action callBack;
        public System.Action<ConformEnum> argCallBack;
    }
    EventList<MessageModel> DropDownMessageQueue = new EventList<MessageModel>();
    EventList<MessageModel> AlertQueue = new EventList<MessageModel>();
    EventList<MessageModel> ConformQueue = new EventList<MessageModel>();

    /// <summary>
    /// The new keyword hides rather than overrides, so OnChange fires only when Add or RemoveAt is
    /// called through an EventList reference; other List members such as Clear or Insert raise
    /// nothing.
    /// </summary>
    class EventList<T> : List<T>
    {
        public event System.Action OnChange;
        public new void Add(T item)
        {
            base.Add(item);
            Notify();
        }
        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            Notify();
        }
        void Notify()
        {
            if (OnChange != null && OnChange.GetInvocationList().Length > 0)
                OnChange();
        }
    }
	void Init()
	{
		// Set replaces rather than adds, so the drop-down tween has a single finish handler.
		EventDelegate.Set(DropDownMessageTweener.onFinished, DropDownTweenerOnFinish);
		DropDownMessageQueue.OnChange += DoShowDropDownMessage;
		AlertQueue.OnChange += DoShowAlert;
		ConformQueue.OnChange += DoShowConform;
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.InversedLarge);
	}
    void Awake()
    {
        m_Instance = this;
		Init ();
    }
    public static void ShowDropDownMessage(string msg, System.Action callBack = null, bool isLocalized = true)
    {
        MessageModel m = new MessageModel();
        // When isLocalized is false, msg is treated as a localization key and looked up here; when
        // it is true, msg is shown as given.
        if (!isLocalized)
        {
            msg = Localization.Get(msg);
        }
        m.msg = msg;
        m.callBack = callBack;
        Instance.DropDownMessageQueue.Add(m);
    }
    void DoShowDropDownMessage()
    {
        // Already showing: wait, because removing the current head later raises OnChange and shows
        // the next message.
        if (DropDownMessageTweener.gameObject.activeInHierarchy)
        {
            return;
        }
        if (DropDownMessageQueue.Count > 0)
        {
            DropDownMessageTweener.gameObject.SetActive(true);
            MessageModel m = DropDownMessageQueue[0];

            DropDownMessageLabel.text = m.msg;

            DropDownMessageTweener.ResetToBeginning();
            DropDownMessageTweener.Play(true);
        }
    }
    void DropDownTweenerOnFinish()
    {
        // The callback runs while the message is still the head; the popup is hidden before
        // RemoveAt so the change handler finds it inactive and can show the next one.
        if (DropDownMessageQueue[0].callBack != null)
        {
            DropDownMessageQueue[0].callBack();
        }
        DropDownMessageTweener.gameObject.SetActive(false);
        DropDownMessageQueue.RemoveAt(0);

    }
    public static void ShowAlert(string msg, System.Action callBack = null, bool isLocalized = true)
    {
        MessageModel m = new MessageModel();
        if (!isLocalized)
        {
            msg = Localization.Get(msg);
        }
        m.msg = msg;
        m.callBack = callBack;
        Instance.AlertQueue.Add(m);
    }
    void DoShowAlert()
    {
        if (Alert.activeInHierarchy)
        {
            return;
        }
        if (AlertQueue.Count > 0)
        {

            MessageModel m = AlertQueue[0];

            AlertLabel.text = m.msg;
            // Fades the alert in; it stays the queue head until OK is pressed and the fade-out
            // completes.
            UIPanelSwitcher.AlphaShow(Alert, 0f, null);

            NGUITools.PlaySound(alertAudio);
        }

    }
    public void OnAlertOKButtonClicked()
    {
        UIPanelSwitcher.AlphaHide(Alert, AlertTweenerOnFinish);

    }
    /// <summary>
    /// The head is removed before its callback runs, so a new alert the callback queues is shown
    /// after the ones already waiting.
    /// </summary>
    void AlertTweenerOnFinish()
    {
        MessageModel m = AlertQueue[0];
        AlertQueue.RemoveAt(0);

        if (m.callBack != null)
        {
            m.callBack();
        }
    }
    public static void ShowConform(string msg, System.Action<ConformEnum> callBack = null, bool isLocalized = true)
    {
        ShowConform(msg, Localization.Get("Yes"), Localization.Get("No"), callBack, isLocalized);
    }
    public static void ShowConform(string msg, string ok, string cancel, System.Action<ConformEnum> callBack = null, bool isLocalized = true)
    {
        if (!isLocalized)
        {
            msg = Localization.Get(msg);
            ok = Localization.Get(ok);
            cancel = Localization.Get(cancel);
        }
        MessageModel m = new MessageModel();
        m.msg = msg;
        m.ok = ok;
        m.cancel = cancel;
        m.argCallBack = callBack;

        Instance.ConformQueue.Add(m);
    }

    public static void ShowNotEnoughCoins(System.Action<ConformEnum> callBack)
    {
        // The text is already localized here, so isLocalized is true to prevent a second lookup.
        ShowConform(Localization.Get("NotEnoughCoins"), callBack, true);
    }
    public static void ShowNotEnoughDiamons(System.Action<ConformEnum> callBack)
    {
        ShowConform(Localization.Get("NotEnoughDiamons"), callBack, true);
    }
    void DoShowConform()
    {
        if (Conform.activeInHierarchy)
        {
            return;
        }
        if (ConformQueue.Count > 0)
        {

            MessageModel m = ConformQueue[0];

            ConformLabel.text = m.msg;

            UIPanelSwitcher.AlphaShow(Conform, 0f, null);

            NGUITools.PlaySound(conformAudio);
        }

    }

    void ConformTweenerOnFinish()
    {
        ConformQueue.RemoveAt(0);
    }
    public void OnConform()
    {
        UIPanelSwitcher.AlphaHide(Conform, ConformTweenerOnFinish);
        // The callback runs at once, before the fade-out removes the head, and is nulled so a
        // second press before removal cannot fire it again.
        if (ConformQueue[0].argCallBack != null)
        {
            ConformQueue[0].argCallBack(ConformEnum.OK);
            ConformQueue[0].argCallBack = null;
        }
    }
    public void OnCancel()
    {
        UIPanelSwitcher.AlphaHide(Conform, ConformTweenerOnFinish);
        if (ConformQueue[0].argCallBack != null)
        {
            ConformQueue[0].argCallBack(ConformEnum.Cancel);
            ConformQueue[0].argCallBack = null;
        }
    }

    public static void ShowProgressing()
    {
        // Shows the overlay and starts the device activity indicator; HideProgressing undoes both,
        // and calls are not counted, so one hide ends any number of shows.
        UIPanelSwitcher.AlphaShow(Instance.Progressing, 0f, null);
        Handheld.StartActivityIndicator();
    }
    public static void HideProgressing()
    {
        UIPanelSwitcher.AlphaHide(Instance.Progressing, null);
        Handheld.StopActivityIndicator();
    }
}
