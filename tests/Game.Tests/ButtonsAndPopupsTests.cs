/*
 * Drives BtnCommon and PopupAlarm through simulated touches and checks which named messages reach
 * which object. MakeManager resets the engine, turns off real-time running and puts a
 * MessageRecorder on an object tagged "GM". BtnCommon sends to that object when it has no
 * eventReceiver, and the popup buttons report to it. Popups are made under a fresh anchor and set
 * up with SetObject and Type, and each test runs one Engine.Frame before checking which child
 * buttons are active.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ButtonsAndPopupsTests
{
	/// <summary>
	/// Records the messages the buttons send to the object it is on.
	/// </summary>
	private class MessageRecorder : MonoBehaviour
	{
		public List<string> Calls = new List<string>();

		/// <summary>
		/// The buttons reach these private methods only through the names in their function
		/// strings, so each name must match the string a test sets exactly.
		/// </summary>
		void CallbackRemovePopup() { Calls.Add("CallbackRemovePopup"); }
		void CallbackYes() { Calls.Add("CallbackYes"); }
		void CallbackWithIndex(object index) { Calls.Add("CallbackWithIndex " + index); }
	}

	private static MessageRecorder MakeManager()
	{
		Engine.Reset();
		Engine.RealTime = false;
		GameObject gm = new GameObject("GameManager");
		gm.tag = "GM";
		return gm.AddComponent<MessageRecorder>();
	}

	[Fact]
	public void BtnCommonSendsItsFunctionWithObjToTheGmManagerWhenNoReceiverIsSet()
	{
		MessageRecorder gm = MakeManager();
		BtnCommon btn = new GameObject("btn_char_purchase").AddComponent<BtnCommon>();
		btn.functionName = "CallbackWithIndex";
		// obj is passed along as the message argument, so the recorder logs "CallbackWithIndex 3".
		btn.obj = 3;

		UITouch.Click(btn.gameObject);

		Assert.Equal(new[] { "CallbackWithIndex 3" }, gm.Calls);
	}

	[Fact]
	public void BtnCommonPrefersItsEventReceiverAndThenItsCallback()
	{
		MessageRecorder gm = MakeManager();
		MessageRecorder receiver = new GameObject("WorldManager").AddComponent<MessageRecorder>();
		BtnCommon btn = new GameObject("btn_yes").AddComponent<BtnCommon>();
		btn.functionName = "CallbackYes";
		btn.eventReceiver = receiver.gameObject;

		UITouch.Click(btn.gameObject);
		Assert.Equal(new[] { "CallbackYes" }, receiver.Calls);

		int called = 0;
		// Once callback is set, ExecuteTouch runs it instead of sending a message: the receiver
		// still holds its one earlier call and the GM holds none.
		btn.callback = () => called++;
		btn.ExecuteTouch();

		Assert.Equal(1, called);
		Assert.Single(receiver.Calls);
		Assert.Empty(gm.Calls);
	}

	private static PopupAlarm MakeAlarm()
	{
		GameObject anchor = new GameObject("Anchor");
		return UIUtil.MakePopup<PopupAlarm>(anchor.transform).GetComponent<PopupAlarm>();
	}

	private static GameObject Button(PopupAlarm popup, string name)
	{
		// Transform.Find returns null for a missing child, so a renamed button fails here with a
		// null reference.
		return popup.transform.Find(name).gameObject;
	}

	[Fact]
	public void PopupAlarmWithOnlyAMessageIsAConfirmThatClosesIt()
	{
		MessageRecorder gm = MakeManager();
		PopupAlarm popup = MakeAlarm();
		// With only a message set, the popup acts as a confirm: btn_confirm alone shows, and it
		// sends CallbackRemovePopup to the GM.
		popup.SetObject("~buynotitem");
		Engine.Frame();

		Assert.Equal("~buynotitem", popup.transform.Find("label_text").GetComponent<UILabel>().text);
		Assert.True(Button(popup, "btn_confirm").activeSelf);
		Assert.False(Button(popup, "btn_yes").activeSelf);
		Assert.False(Button(popup, "btn_no").activeSelf);
		UITouch.Click(Button(popup, "btn_confirm"));
		Assert.Equal(new[] { "CallbackRemovePopup" }, gm.Calls);
	}

	[Fact]
	public void PopupAlarmYesOrNoCallsTheYesNameAndClosesOnNo()
	{
		MessageRecorder gm = MakeManager();
		PopupAlarm popup = MakeAlarm();
		popup.SetObject("~popupgiftball");
		// In YESORNO the yes button sends YesFunctionName and the no button sends
		// CallbackRemovePopup, both to the GM and in click order.
		popup.Type(PopupAlarm.PopupType.YESORNO);
		popup.YesFunctionName = "CallbackYes";
		Engine.Frame();

		Assert.False(Button(popup, "btn_confirm").activeSelf);
		UITouch.Click(Button(popup, "btn_yes"));
		UITouch.Click(Button(popup, "btn_no"));
		Assert.Equal(new[] { "CallbackYes", "CallbackRemovePopup" }, gm.Calls);
	}

	[Fact]
	public void PopupAlarmOnlyNoShowsTheNoButtonAlone()
	{
		MessageRecorder gm = MakeManager();
		PopupAlarm popup = MakeAlarm();
		popup.SetObject("~popuprpdownalert");
		// ONLY_NO hides both confirm and yes; the no button still closes the popup through
		// CallbackRemovePopup.
		popup.Type(PopupAlarm.PopupType.ONLY_NO);
		Engine.Frame();

		Assert.False(Button(popup, "btn_confirm").activeSelf);
		Assert.False(Button(popup, "btn_yes").activeSelf);
		Assert.True(Button(popup, "btn_no").activeSelf);
		UITouch.Click(Button(popup, "btn_no"));
		Assert.Equal(new[] { "CallbackRemovePopup" }, gm.Calls);
	}
}
