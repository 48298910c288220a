/*
 * Lists Thrift target languages with display names and maps each one to the lower-case name Thrift
 * uses for that target.
 */
using System.ComponentModel;

namespace ThriftToWebService.Domain.Enums
{
	public class Language
	{
		public enum LanguageFromThrift
		{
			[Description("")]
			None,
			[Description("Cocoa")]
			Cocoa,
			[Description("C++")]
			Cpp,
			[Description("C#")]
			CSharp,
			[Description("Java")]
			Java,
			[Description("Perl")]
			Perl,
			[Description("PHP")]
			Php,
			[Description("Python")]
			Python,
			[Description("Ruby")]
			Ruby
		}

		/// <summary>
		/// CSharp maps to "netstd", Python to "py" and Ruby to "rb"; None or any unlisted value
		/// gives "*".
		/// </summary>
		public static string FormatLanguageForThriftUse(LanguageFromThrift language)
		{
			switch (language)
			{
				case LanguageFromThrift.Cocoa:
					return "cocoa";
				case LanguageFromThrift.Cpp:
					return "cpp";
				case LanguageFromThrift.CSharp:
					return "netstd";
				case LanguageFromThrift.Java:
					return "java";
				case LanguageFromThrift.Perl:
					return "perl";
				case LanguageFromThrift.Php:
					return "php";
				case LanguageFromThrift.Python:
					return "py";
				case LanguageFromThrift.Ruby:
					return "rb";
				default:
					return "*";
			}
		}
	}
}
