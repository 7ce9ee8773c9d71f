/*
 * Rewrites an array path so that each index inside the outermost brackets becomes startIndex. With
 * retainIndex, an index that parses as an integer other than int.MaxValue is kept instead. Nested
 * brackets and their contents are dropped, and whitespace after the first bracket is skipped. For
 * example, "Arr[ i, 2 ].x" with startIndex 0 gives "Arr[0,0].x", or "Arr[0,2].x" when indexes are
 * retained.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Services.Variable {
	// The array-path helpers of the Variable service; they read no state of the service.
	internal partial class VariableService {
		internal static string GetDefaultArrayPath(string propValue, int startIndex = int.MaxValue, bool retainIndex = false) {
			// startIndex becomes its invariant text; with the default, each unretained index is
			// written as int.MaxValue's digits.
			return GetDefaultArrayPath(propValue, startIndex.ToString(CultureInfo.InvariantCulture), retainIndex);
		}

		internal static string GetDefaultArrayPath(string propValue, string startIndex, bool retainIndex) {
			StringBuilder arrayString = new StringBuilder();
			var openBracketsCount = propValue.Count(c => c == '[');
			var closeBracketsCount = propValue.Count(c => c == ']');
			if (openBracketsCount != closeBracketsCount) {
				return null;
			}

			// lastSet tracks bracket depth and stackIndexSet parenthesis depth; only their counts
			// matter.
			Stack<char> lastSet = new Stack<char>(), stackIndexSet = new Stack<char>();
			var indexString = new StringBuilder();
			var hasAddedArrayString = false;
			Action<char> appendArraySuffix = c => {
				if (retainIndex) {
					if (int.TryParse(indexString.ToString(), out var result) && result != int.MaxValue) {
						arrayString.Append(result);
					}
					else {
						arrayString.Append(startIndex);
					}
				}
				else {
					arrayString.Append(startIndex);
				}
				arrayString.Append(c);
				indexString.Clear();
			};
			foreach (var arrChar in propValue.ToCharArray()) {
				if (arrChar == '[') {
					if (lastSet.Count == 0) {
						arrayString.Append(arrChar);
					}
					lastSet.Push(arrChar);
					hasAddedArrayString = true;
				}
				else if (arrChar == ']') {
					lastSet.Pop();
					if (lastSet.Count == 0) {
						appendArraySuffix(arrChar);
					}
				}
				else if (arrChar == ',') {
					// A comma separates indexes only at the first bracket level and outside
					// parentheses, so f(a,b) inside a bracket stays one index.
					if (lastSet.Count == 1 && stackIndexSet.Count == 0) {
						appendArraySuffix(arrChar);
					}
				}
				else if (arrChar == '(') {
					stackIndexSet.Push(arrChar);
				}
				else if (arrChar == ')') {
					if (stackIndexSet.Any()) {
						stackIndexSet.Pop();
					}
				}
				else if (!hasAddedArrayString || !string.IsNullOrWhiteSpace(arrChar.ToString())) {
					if (lastSet.Count == 0) {
						arrayString.Append(arrChar);
					}
					else if (retainIndex && lastSet.Count == 1) {
						indexString.Append(arrChar);
					}
				}
			}
			return arrayString.ToString();
		}
	}
}
