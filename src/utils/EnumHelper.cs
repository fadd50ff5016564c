/*
 * Helpers for enum types that follow the order returned by Enum.GetValues. The cast to T[]
 * requires T to be the enum type itself.
 */
using System;

namespace utils {
	
	public static class EnumHelper {
		
		/// <summary>
		/// Equivalent of EnumName.values().length in Java
		/// </summary>	
		public static int GetEnumLength(Type enumType) {
			return Enum.GetNames(enumType).Length;
		}
		
		public static T GetFirstElem<T>(Type enumType) {
			T[] values = (T[])Enum.GetValues(enumType);
			// An enum with no members has no element 0, so indexing it here throws.
			return values[0];
		}	
		
		public static T GetLastElem<T>(Type enumType) {
			T[] values = (T[])Enum.GetValues(enumType);
			return values[values.Length - 1];
		}		
		
		public static T GetNextElem<T>(Type enumType, T current) {
			T[] values = (T[])Enum.GetValues(enumType);
			// The loop stops before the last value, so the last value and any value not found both
			// return the last element, with no wrap-around.
			for (int i = 0; i < values.Length - 1; ++i) {
				if (values[i].Equals(current)) {
					return values[i+1];
				}
			}
			return values[values.Length - 1];
		}
	}
}
