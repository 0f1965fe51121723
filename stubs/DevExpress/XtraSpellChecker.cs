// Stand-in for DevExpress.XtraSpellChecker (DevExpress is not served): the spell checker keeps its Hunspell dictionaries,
// loaded with WeCantSpell.Hunspell; checking as you type is a renderer and is not done.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using WeCantSpell.Hunspell;

namespace DevExpress.XtraSpellChecker
{
	public interface ISpellChecker { }

	public enum SpellCheckMode { OnDemand, AsYouType }

	public interface ISpellCheckerDictionary
	{
		CultureInfo Culture { get; set; }
		void Load();
	}

	public class HunspellDictionary : ISpellCheckerDictionary
	{
		public string DictionaryPath { get; set; }
		public string GrammarPath { get; set; }
		public CultureInfo Culture { get; set; }

		public WordList WordList { get; private set; }

		public void Load()
		{
			WordList = WordList.CreateFromFiles(DictionaryPath, GrammarPath);
		}

		public bool Check(string word) => WordList != null && WordList.Check(word);
	}

	public class SpellChecker : Component, ISpellChecker
	{
		public SpellCheckMode SpellCheckMode { get; set; } = SpellCheckMode.OnDemand;

		public List<ISpellCheckerDictionary> Dictionaries { get; } = new List<ISpellCheckerDictionary>();
	}
}

namespace DevExpress.XtraSpellChecker.Native
{
	/// <summary>Which spell check controller serves which text control class.</summary>
	public class SpellCheckTextControllersManager
	{
		public static SpellCheckTextControllersManager Default { get; } = new SpellCheckTextControllersManager();

		private readonly Dictionary<Type, Type> controllers = new Dictionary<Type, Type>();

		public void RegisterClass(Type editorType, Type controllerType)
		{
			controllers[editorType] = controllerType;
		}
	}
}
