/*
 * Looks up a display string by key, returning the Russian text when the system language is Russian
 * and the English text otherwise. The search runs linearly over the table, and an unknown key is
 * returned unchanged, so it appears as-is in the UI.
 */
using UnityEngine;

public static class Localizator {
	
	public class Trans{
		public string code;
		public string[] val; //0-ru, 1-eng
		public Trans(string _code, string[] _val) {
			code = _code;
			val = _val;
		}
	}
	
	/// <summary>
	/// The "speed" texts contain a {0} placeholder, which GameController.StartGame fills through
	/// string.Format.
	/// </summary>
	public static Trans[] translations = new Trans[] {
		new Trans("hint1", new string[] {"Стреляй в метеориты, чтобы защитить планету!", "Shot in meteors to defeat the planet!"}),
		new Trans("hint2", new string[] {"Не взрывай астронавтов!", "Don't shot in spaceman!"}),
		new Trans("levels", new string[] {"Уровни", "Levels"}),
		new Trans("share_text", new string[] {"Помоги защитить Землю от космической атаки!", "Help to defend Earth form space attack!"}),
		new Trans("share_title", new string[] {"Звездная Атака. Защита планеты", "Star Attack. Planet Defence"}),
		new Trans("speed", new string[] {"Сложность {0}%", "Difficulty {0}%"})
	};
	
	public static string s(string s) {
		for (int i=0;i<translations.Length;i++) {
			if (translations[i].code == s) {
				if (Application.systemLanguage.ToString() == "Russian") {
					return translations[i].val[0];
				} else {
					return translations[i].val[1];
				}
			}
			
		}
		return s;
	}
}
