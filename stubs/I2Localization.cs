// Stand-in for the I2 Localization plug-in: looks a term up in the game's language table
// (Resources/I2Languages.txt, "term,English text" a line).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> terms;

		public static string Get (string term)
		{
			if (terms == null) {
				terms = Resources.Load<TextAsset> ("I2Languages").text.Split ('\n').Select (l => l.Trim ().Split (',', 2)).Where (p => p.Length == 2).ToDictionary (p => p [0], p => p [1]);
			}
			string text;
			return terms.TryGetValue (term, out text) ? text : term;
		}
	}
}
