// Stand-in for UnityScript's runtime array (UnityScript.Lang.Array), which no registry serves: what c.cs calls.
using System;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly int length;

		public Array(int length) { this.length = length; }

		// A typed array of that many empty items.
		public System.Array ToBuiltin(Type type) => System.Array.CreateInstance(type, length);
	}
}
