/*
 * Reports whether an int, a string or a T parses to a named member of enum T. Enum.TryParse also
 * accepts numbers with no member, and those print as digits or a leading '-', so such results are
 * rejected. IsValid never returns false: it returns true or throws, while GetValueSafe returns
 * defaultVal instead.
 */
using System;

namespace PritaNix {
    static class EnumValidator {
        public static bool IsValid<T>(object value) where T : struct, IConvertible {
            if(value is int || value is string || value is T) {
                T realValue;
                if(Enum.TryParse<T>(value.ToString(), out realValue)) {
                    // For example, 5 with no member of value 5 parses, but ToString gives "5", so
                    // it fails here.
                    char first = realValue.ToString()[0];
                    if(!char.IsDigit(first) && first != '-') {
                        return true;
                    }
                }
            }
            throw new InvalidOperationException("the value " + value + " is not valid for " + typeof(T).Name);
        }

        public static T GetValueSafe<T>(object value, T defaultVal) where T : struct, IConvertible {
            if(value is int || value is string || value is T) {
                T realValue;
                if(Enum.TryParse<T>(value.ToString(), out realValue)) {
                    char first = realValue.ToString()[0];
                    if(!char.IsDigit(first) && first != '-') {
                        return realValue;
                    }
                }
            }
            return defaultVal;
        }
    }
}
