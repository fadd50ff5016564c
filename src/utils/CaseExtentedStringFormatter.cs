/*
 * Custom formatter for string.Format that adds "upper" and "lower" item specifiers, so "{0:upper}"
 * with "abc" yields "ABC". Any other specifier falls back to the argument's IFormattable
 * formatting, or to its ToString.
 */
using System;

namespace utils {
	/// <summary>
	/// Formatter with case specifiers
	/// </summary>
	public class CaseExtentedStringFormatter : IFormatProvider, ICustomFormatter {
	    
	    public CaseExtentedStringFormatter() {
	    }
	    
	    // IFormatProvider Members
	    public object GetFormat(Type formatType) {
	        // Returning itself only for ICustomFormatter requests is what makes string.Format
	        // route each item through Format below.
	        if(typeof(ICustomFormatter).Equals(formatType)) {
	        	return this;
	        }
	         
	        return null;
	    }
	        
	    // ICustomFormatter Members
	    public string Format(string format, object arg, IFormatProvider formatProvider) {
	        if (format != null) {
	            switch (format) {
	                case "upper" : return arg.ToString().ToUpper();
	                case "lower" : return arg.ToString().ToLower();
	            }
	        }
	         
	        // use formattable arg's formatting or it's own ToString
	        if (arg is IFormattable) {
	            return (arg as IFormattable).ToString(format, formatProvider);
	        } else {
	            return arg.ToString();
	        }
	    }
	}
}
