/*
 * Maps an input to a position, then reads a value from a parallel list. The constructor stores the
 * index of the first selector equal to the input and throws ArgumentException when none matches;
 * Select returns the value at that index. For example, new ValueSelector(5, 1, 5, 9).Select("a",
 * "b", "c") gives "b".
 */
using System;

namespace PritaNix {
    internal sealed class ValueSelector {
        private int Index { get; set; }
        public ValueSelector(int input, params int[] selector) {
            for(int i = 0; i < selector.Length; i++) {
                if(input == selector[i]) {
                    Index = i;
                    return;
                }
            }
            throw new ArgumentException("input was not found in selector");
        }
        public ValueSelector(Enum input, params Enum[] selector) {
            for(int i = 0; i < selector.Length; i++) {
                if(input.Equals(selector[i])) {
                    Index = i;
                    return;
                }
            }
            throw new ArgumentException("input was not found in selector");
        }
        public T Select<T>(params T[] values) {
            return values[Index];
        }
    }
}
