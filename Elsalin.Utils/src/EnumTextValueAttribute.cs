/*
 * Attaches a fixed display text to a member; the constructor stores it and Text returns it
 * unchanged.
 */
using System;

namespace Elsalin.Utils
{
	/// <summary>
	/// 枚举获得文本值
	/// </summary>
	public sealed class EnumTextValueAttribute : Attribute
	{
		private readonly string enumTextValue;

		public string Text
		{
			get {
				return enumTextValue;
			}
		}

		public EnumTextValueAttribute(string text)
		{
			this.enumTextValue = text;
		}
	}
}
