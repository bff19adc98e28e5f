/*
 * A single scene instance shows one dialog at a time and queues the rest in FIFO order. The static
 * show enqueues a message and displays it at once only when the screen is hidden and nothing else
 * is waiting. Every button handler calls hide, which shows the next queued message. The handlers
 * copy actual before calling hide, because hide replaces actual with the next message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MsgManager : MonoBehaviour {

    public GameObject screen;
    public Image image;
    public Text text;
    public AudioSource sound;
    public GameObject okButton,yesButton,noButton,payButton;
    public MoneyView moneyView;
    public Sprite defaultSprite;

    private static MsgManager instance;
    private MsgShowInfo actual;
    private Queue<MsgShowInfo> msgs = new Queue<MsgShowInfo>();

    private void Awake() {
      instance = this;
    }

    public static void showError(string text){
      MsgManager.show(text, MsgMode.Error);
    }

    public static void show(string text, MsgMode mode = MsgMode.Msg, Sprite sprite = null, Action<bool> action = null, int value = 0) {
      instance.msgs.Enqueue(new MsgShowInfo(){
        str=text, action=action, mode=mode, value=value, sprite=sprite
      });

      // A count of exactly 1 means only the new message is waiting. While the screen is up, the
      // message stays queued until hide dequeues it.
      if(instance.msgs.Count==1 && !instance.screen.activeSelf) {
        instance.actual = instance.msgs.Dequeue();
          instance.show(instance.actual);
      }
    }

    public void show(MsgShowInfo msg) {
      screen.SetActive(true);
      image.sprite = (msg.sprite==null)?defaultSprite:msg.sprite;
      text.text = msg.str;
      sound.enabled = msg.mode == MsgMode.Error;
      // Pay mode shows both OK and pay. In Pay mode, OK reports false to the callback.
      okButton.SetActive(msg.mode == MsgMode.Msg || msg.mode == MsgMode.Error || msg.mode == MsgMode.Pay);
      yesButton.SetActive(msg.mode == MsgMode.Ask);
      noButton.SetActive(msg.mode == MsgMode.Ask);
      payButton.SetActive(msg.mode == MsgMode.Pay);
      moneyView.Build(MoneyType.Credit, msg.value);
    }

    public void hide() {
      screen.SetActive(false);
      if(instance.msgs.Count>0) {
        actual = instance.msgs.Dequeue();
        show(actual);
      }
    }

    public void ok() {
      MsgShowInfo msg = actual;
      hide();
      if(msg.mode==MsgMode.Pay) {
          if(msg.action != null)
            msg.action(false);
      }
      else {
        if(msg.action != null)
          msg.action(true);
      }
    }

    /// <summary>
    /// The callback runs with true only if moneyView.buy succeeds for msg.value credits. If the
    /// purchase fails, the callback is not called at all.
    /// </summary>
    public void pay() {
      MsgShowInfo msg = actual;
      hide();
      if (moneyView.buy(MoneyType.Credit, msg.value))
        if(msg.action!=null)
          msg.action(true);
    }

    public void yes() {
      MsgShowInfo msg = actual;
      hide();
      if(msg.action != null)
        msg.action(true);
    }

    public void no() {
      MsgShowInfo msg = actual;
      hide();
      if(msg.action != null)
        msg.action(false);
    }

    /// <summary>
    /// Only the screen is hidden here: actual and the queue are untouched, and the next message is
    /// not shown.
    /// </summary>
    public static void forceHide(){
      instance.screen.SetActive(false);
    }

}
