/*
 * Picks one language from a locale and returns that language's fixed texts by key.
 */
using System.Collections.Generic;
using UnityEngine;

// texts the code builds itself, in English or, on a Chinese system, in Chinese
public class CustomLocalizer : MonoBehaviour {

	/// <summary>
	/// The value is the index into each text pair: EN 0, CN 1.
	/// </summary>
	public enum Language {
		EN,
		CN
	}

	private Language lang = Language.EN;

	private static Dictionary<string, string[]> strings = new Dictionary<string, string[]> {
		{ "share1", new[] { "I scored", "我在" } },
		{ "share2", new[] { "points in", "里得了" } },
		{ "share3", new[] { "Can you beat me?", "分！你能超过我吗？" } },
		{ "new_best", new[] { "New best", "新纪录" } },
		{ "free_gift", new[] { "Your free gift is ready!", "你的免费礼物准备好了！" } },
		{ "earn", new[] { "Earn", "领取" } },
		{ "words", new[] { "Words", "单词" } },
		{ "new_ball", new[] { "New ball", "新球" } },
		{ "new_word", new[] { "A new bonus word is ready!", "新的奖励单词准备好了！" } },
		{ "get_it_now", new[] { "Get it now", "立即获取" } }
	};

	public void Init(string locale) {
		// Any locale starting with zh, such as zh-CN or zh-TW, gives Chinese; every other gives
		// English.
		lang = locale.StartsWith ("zh") ? Language.CN : Language.EN;
	}

	public string GetLocalizedString(string key) {
		// An unknown key throws KeyNotFoundException.
		return strings [key] [(int)lang];
	}

	public Language GetLang() {
		return lang;
	}

}
