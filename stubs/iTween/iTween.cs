// Stand-in for the iTween tween plug-in: only ValueTo and Hash. ValueTo adds an iTween to the target
// object that, each frame on the engine's clock, sends the "onupdate" method the value between
// "from" and "to" (Vector2, as the game passes) over "time" seconds, ends exactly on "to", and then
// removes itself. "easetype" is ignored: the value moves linearly.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Vector2 from;
	private Vector2 to;
	private float time;
	private string onupdate;
	private float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = (Vector2)args["from"];
		tween.to = (Vector2)args["to"];
		tween.time = Convert.ToSingle(args["time"]);
		tween.onupdate = (string)args["onupdate"];
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		bool done = elapsed >= time;
		Vector2 value = done ? to : Vector2.Lerp(from, to, elapsed / time);
		gameObject.SendMessage(onupdate, value);
		if (done)
		{
			Destroy(this);
		}
	}
}
