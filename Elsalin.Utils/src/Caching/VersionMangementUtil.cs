/*
 * Treats an 8-byte array as a big-endian unsigned 64-bit number so that timestamps can be compared
 * and incremented; CacheWrapper.IsNeedUpdate relies on IsTimestampType and IsChanged.
 */
using System;

namespace Elsalin.Utils.Caching
{
	public class VersionMangementUtil
	{
		private const int LengthOfTimestamp = 8;

		public static byte[] AddTimestamp(byte[] timestamp)
		{
			return ConvertLongToTimestamp(ConvertTimestampToLong(timestamp) + 1 );
		}

		/// <summary>
		/// True only when the new value is strictly greater; equal timestamps count as unchanged.
		/// </summary>
		public static bool IsChanged(byte[] oldTimestamp, byte[] newTimestamp)
		{
			return ConvertTimestampToLong(newTimestamp) > ConvertTimestampToLong(oldTimestamp);
		}

		/// <summary>
		/// Byte 0 is the most significant, so {0,0,0,0,0,0,1,2} gives 0x0102 = 258. Null or any
		/// length other than 8 throws.
		/// </summary>
		public static ulong ConvertTimestampToLong(byte[] timestamp)
		{
			if (timestamp == null || timestamp.Length != LengthOfTimestamp)
				throw new ApplicationException("传入的参数不正确！");

			ulong tempTimestamp = 0;
			for (int i = 0; i < LengthOfTimestamp; i ++)
			{
				tempTimestamp |=  (ulong)(timestamp[i] & 0xFF ) << ((LengthOfTimestamp - 1 - i ) * 8);
			}
			return tempTimestamp;
		}

		/// <summary>
		/// The inverse of ConvertTimestampToLong: 258 gives {0,0,0,0,0,0,1,2}.
		/// </summary>
		public static byte[] ConvertLongToTimestamp(ulong timestamp)
		{
			byte[] tempTimestamp = new byte[LengthOfTimestamp];
			for(int i =0; i < LengthOfTimestamp; i++)
			{
				tempTimestamp[i] = (byte)(timestamp >> ((LengthOfTimestamp - 1 - i ) * 8 ));
			}
			return tempTimestamp;
		}

		/// <summary>
		/// 判断传入的对象是否时间戳类型
		/// </summary>
		/// <param name="timestamp"></param>
		/// <returns></returns>
		public static bool IsTimestampType(object timestamp)
		{
			// Only a byte[] of exactly 8 bytes qualifies; anything else takes the ulong path in
			// IsNeedUpdate.
			if (timestamp != null && timestamp.GetType().Equals(typeof(byte[])) && ((byte[])timestamp).Length == LengthOfTimestamp)
				return true;
			return false;
		}
	}
}
