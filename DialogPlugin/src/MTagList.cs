/*
 * A serializable list of tag strings whose text joins each tag with a trailing semicolon and whose
 * equality compares those texts.
 */
using System;

using System.Collections.Generic;

namespace AlreRio
{
	[Serializable]
	public class MTagList : List<string>
	{
		public override string ToString()
		{
			string retVal = "";

			foreach ( string value in this )
			{
				retVal += value + ";";
			}

			return retVal;
		}
		/// <summary>
		/// Order matters: ["a","b"] gives "a;b;" and is not equal to ["b","a"].
		/// </summary>
		public override bool Equals( object obj )
		{
			MTagList rhs = obj as MTagList;
			if ( rhs != null )
			{
				return rhs.ToString().Equals( ToString() );
			}

			return false;
		}
	}
}
