// Stand-in for the ONE store in-app billing plug-in's call manager (OneStore.Onestore_IapCallManager):
// plain billing that answers unpaid. Init keeps the game's three callbacks:
//   1. get-purchased: StartGetPurchased answers it with a List<string> of the purchases not yet
//      consumed ("purchaseId,purchaseTime" each): always empty, nothing was ever bought;
//   2. buy-product: would get "purchaseId,purchaseTime" for a bought product: never called here;
//   3. error: StartBuyProduct answers it with a message string, since the purchase is not paid.
// The answers come one frame later, as a store answers after its own screen.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OneStore
{
	public class Onestore_IapCallManager : MonoBehaviour
	{
		private Action<object> getPurchased;
		private Action<object> buyProduct;
		private Action<object> error;

		/// <summary>
		/// The one manager in the scene, made on first use on an object kept across scenes; the same
		/// object the game's ISingleton&lt;Onestore_IapCallManager&gt;.Instance finds.
		/// </summary>
		public static Onestore_IapCallManager Instance
		{
			get
			{
				UnityEngine.Object[] found = FindObjectsOfType(typeof(Onestore_IapCallManager));
				if (found.Length > 0)
				{
					return (Onestore_IapCallManager)found[0];
				}
				GameObject go = new GameObject(typeof(Onestore_IapCallManager).ToString());
				DontDestroyOnLoad(go);
				return go.AddComponent<Onestore_IapCallManager>();
			}
		}

		public void Init(Action<object> getPurchasedCallback, Action<object> buyProductCallback, Action<object> errorCallback)
		{
			getPurchased = getPurchasedCallback;
			buyProduct = buyProductCallback;
			error = errorCallback;
		}

		public void StartGetPurchased()
		{
			StartCoroutine(AnswerNextFrame(getPurchased, new List<string>()));
		}

		/// <summary>args: the product id and the buyer's SRID.</summary>
		public void StartBuyProduct(params object[] args)
		{
			StartCoroutine(AnswerNextFrame(error, "purchase not paid: " + args[0]));
		}

		public void ConsumeServerToServerComplete()
		{
		}

		private IEnumerator AnswerNextFrame(Action<object> callback, object result)
		{
			yield return 1;
			callback(result);
		}
	}
}
