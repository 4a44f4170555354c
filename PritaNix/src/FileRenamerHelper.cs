/*
 * Guesses whether a list of names mostly carries file extensions.
 */
using System;
using System.Collections.Generic;

namespace PritaNix {
	static class FileRenamerHelper {
		public static bool NamesContainExtension(IList<string> names) {
			int starus = names.Count;
			// More than half must have an extension: 5 names give a threshold of 2, so 3 are
			// needed; an empty list returns false.
			int counts = 0, threshold = starus / 2;
			foreach(string info in names) {
				if(!String.IsNullOrEmpty(PathString.GetExtension(info))) {
					if(++counts > threshold) {
						return true;
					}
				}
			}
			return false;
		}
	}
}
