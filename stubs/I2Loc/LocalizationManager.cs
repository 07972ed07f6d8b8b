// Stands in for I2 Localization's LocalizationManager: the current language, term lookup and the
// localize event. Translations come from the game's terms file (see README: "Terms file").
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public delegate void OnLocalizeCallback();

	public static class LocalizationManager
	{
		public static event OnLocalizeCallback OnLocalizeEvent;

		// Null until read: the language chosen last time, kept in PlayerPrefs as I2 keeps it.
		private static string currentLanguage;
		private const string SaveKey = "I2 Language";
		private static string termsFile;
		private static List<string> languages;
		private static Dictionary<string, string[]> terms;
		internal static readonly List<Localize> enabledLocalizes = new List<Localize>();

		static LocalizationManager() {
			UnityEngine.Engine.Resetting += () => {
				currentLanguage = null;
				enabledLocalizes.Clear();
				OnLocalizeEvent = null;
			};
		}

		/// <summary>Setting a different language saves it, re-localizes every enabled Localize, then raises OnLocalizeEvent.</summary>
		public static string CurrentLanguage {
			get { return currentLanguage ??= UnityEngine.PlayerPrefs.GetString(SaveKey, "English"); }
			set {
				if (value == CurrentLanguage) {
					return;
				}
				currentLanguage = value;
				UnityEngine.PlayerPrefs.SetString(SaveKey, value);
				foreach (Localize localize in enabledLocalizes.ToArray()) {
					localize.OnLocalize();
				}
				if (OnLocalizeEvent != null) {
					OnLocalizeEvent();
				}
			}
		}

		/// <summary>Of the game's languages, only Arabic is written right to left.</summary>
		public static bool IsRight2Left {
			get { return CurrentLanguage == "Arabic"; }
		}

		/// <summary>
		/// The terms file; by default Resources/terms.txt beside the running program, else src/Resources/terms.txt
		/// in the nearest folder above it that has one. Setting it drops what was read.
		/// </summary>
		public static string TermsFile {
			get {
				if (termsFile == null) {
					termsFile = FindTermsFile();
				}
				return termsFile;
			}
			set {
				termsFile = value;
				terms = null;
			}
		}

		/// <summary>
		/// The term in the current language; if that is missing or empty, the first language of the file;
		/// if the term is unknown, the term itself.
		/// </summary>
		public static string GetTermTranslation(string term) {
			if (term == null) {
				return null;
			}
			Load();
			string[] row;
			if (!terms.TryGetValue(term, out row)) {
				return term;
			}
			int column = languages.IndexOf(CurrentLanguage);
			if (column >= 0 && column < row.Length && row[column] != "") {
				return row[column];
			}
			return row.Length > 0 && row[0] != "" ? row[0] : term;
		}

		private static void Load() {
			if (terms != null) {
				return;
			}
			terms = new Dictionary<string, string[]>();
			languages = new List<string>();
			string path = TermsFile;
			if (path == null || !File.Exists(path)) {
				return;
			}
			bool header = true;
			foreach (string line in File.ReadAllLines(path)) {
				if (line.Trim() == "" || line.StartsWith("#")) {
					continue;
				}
				string[] cells = line.Split('\t');
				for (int i = 0; i < cells.Length; i++) {
					cells[i] = cells[i].Replace("\\n", "\n");
				}
				if (header) {
					languages.AddRange(cells[1..]);
					header = false;
				} else {
					terms[cells[0]] = cells[1..];
				}
			}
		}

		private static string FindTermsFile() {
			string beside = Path.Combine(AppContext.BaseDirectory, "Resources", "terms.txt");
			if (File.Exists(beside)) {
				return beside;
			}
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
				string candidate = Path.Combine(dir.FullName, "src", "Resources", "terms.txt");
				if (File.Exists(candidate)) {
					return candidate;
				}
			}
			return null;
		}
	}
}
