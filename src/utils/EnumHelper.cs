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
			T[] array = (T[])Enum.GetValues(enumType);
			return array[0];
		}	
		
		public static T GetLastElem<T>(Type enumType) {
			T[] array = (T[])Enum.GetValues(enumType);
			return array[array.Length - 1];
		}		
		
		public static T GetNextElem<T>(Type enumType, T current) {
			T[] array = (T[])Enum.GetValues(enumType);
			for (int i = 0; i < array.Length - 1; ++i) {
				if (array[i].Equals(current)) {
					return array[i+1];
				}
			}
			return array[array.Length - 1];
		}
	}
}
