// Stand-in for the typing-effect plug-in (NAsoft_HTE.HTE_forInspector) and the namespaces its package brings
// (Split_Unicode, Framework.Helpers), which the scripts name only in `using` lines.
using System;
using UnityEngine;

namespace NAsoft_HTE
{
	/// <summary>Types originString into the UILabel on its object, one character every `delay` seconds, each time
	/// the object is enabled; raises OnEndTyping when the whole text shows.</summary>
	public class HTE_forInspector : MonoBehaviour
	{
		public string originString = "";
		public float delay = 0.05f;
		public Action OnEndTyping;

		float elapsed;
		bool typing;

		void OnEnable()
		{
			elapsed = 0f;
			typing = true;
			GetComponent<UILabel>().text = "";
		}

		void Update()
		{
			if (!typing) return;
			elapsed += Time.deltaTime;
			int length = originString == null ? 0 : originString.Length;
			int shown = delay <= 0f ? length : Math.Min(length, (int)(elapsed / delay + 1e-4f));
			GetComponent<UILabel>().text = length == 0 ? "" : originString.Substring(0, shown);
			if (shown >= length) EndTyping();
		}

		public void Set_Delay(float delay) { this.delay = delay; }

		/// <summary>Shows the whole text at once and ends the typing.</summary>
		public void skip()
		{
			if (!typing) return;
			GetComponent<UILabel>().text = originString ?? "";
			EndTyping();
		}

		void EndTyping()
		{
			typing = false;
			OnEndTyping?.Invoke();
		}
	}
}

namespace Split_Unicode
{
	class Placeholder { }
}

namespace Framework.Helpers
{
	class Placeholder { }
}
