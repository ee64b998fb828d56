using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MessageLoadManager
{
	private List<MessageData> messageList;

	private static MessageLoadManager instance;

	protected MessageLoadManager ()
	{
		messageList = new List<MessageData> ();
	}

	public static MessageLoadManager GetInstance ()
	{
		if (instance == null) {
			instance = new MessageLoadManager ();
		}

		return instance;
	}

	public void SetJsonString (string jsonString)
	{
		messageList.Clear ();
		JSONNode node = JSONNode.Parse (jsonString);
		JSONNode data = node ["data"];
		JSONArray array = data.AsArray;
		for (int i=0; i < array.Count; i++) 
		{
			JSONNode d = array [i];			
			MessageData md = new MessageData ();

			md.MailKey = d ["MailKey"].AsInt;
			md.Sender = (string)d ["Sender"];
			md.Date = (string)d ["Date"];
			md.Name = (string)d ["Name"];
			md.Image = d ["Image"].AsInt;
			md.Context = (string)d ["Context"];
			md.PresentType = d ["PresentType"].AsInt;
			md.PresentValue = d ["PresentValue"].AsInt;
			md.PresentAmount = d ["PresentAmount"].AsInt;
			
			messageList.Add (md);
		}
	}

	public MessageData GetMessage(string mailKey){
		foreach(MessageData md in messageList) {
			// A MailKey of 42 matches "42" but not "042".
			if (md.MailKey.ToString () == mailKey) {
				return md;
			}
		}

		return new MessageData ();
	}

	/// <summary>
	/// Callers get the stored list itself, so their changes show up here, and the next
	/// SetJsonString clears it.
	/// </summary>
	public List<MessageData> MessageList {
		get {
			return this.messageList;
		}
	}
}
