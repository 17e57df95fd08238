/*
 * Scores a password by summing four parts, then maps the total onto a PasswordCheckResult band in
 * CheckPassword. Distinct characters give 0 to 10 and length gives 5 to 25. The counts of letters,
 * digits and special characters give 0 to 60, and bonuses for mixing classes give 0 to 10, so the
 * highest possible total is 105. Each class count comes from CountContain against one of the four
 * character constants, and the public Contain helpers reuse the same counting for single-class
 * checks.
 */
using System;

namespace Elsalin.Utils.Security
{
   /// <summary>
    /// 密码强度检测
    /// </summary>
    public class PasswordStrength
    {
        private const string STR_UPPER_CASE = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		private const string STR_LOWER_CASE = "abcdefghijklmnopqrstuvwxyz";
		private const string STR_NUMBER = "0123456789";
		private const string STR_SPECIAL_CHAR = "`~!@#$%^&*()-_=+\\|;:'\",<.>/?";

		/// <summary>
		/// Null or empty input scores 0, which CheckPassword reports as VeryWeak. Example:
		/// Abc12!xyZ has 9 distinct characters (10) and length 9 (25). It has both cases, two
		/// digits and one special (20+10+10) and earns every bonus (10), totalling 85, which is
		/// VeryStrong.
		/// </summary>
		private static int EvaluatePassword(string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return 0;
			}
			else
			{
				int nScore = 0;

				nScore += EvaluateUniqueCharCount(password);
				nScore += EvaluateLength(password);

				int nUpperCount = CountContain(password, STR_UPPER_CASE);//获取大写字母个数
				int nLowerCount = CountContain(password, STR_LOWER_CASE);//获取小写字母个数
				int nNumberCharCount = CountContain(password, STR_NUMBER);//数字
				int nSpecialCharCount = CountContain(password, STR_SPECIAL_CHAR);//特殊字符
				int nUpperLowerCount = nUpperCount + nLowerCount;

				nScore += EvaluateCharTypeLength(nUpperCount, nLowerCount, nNumberCharCount, nSpecialCharCount);//评估字符长度

				nScore += EvaluateBonus(nUpperCount, nLowerCount, nNumberCharCount, nSpecialCharCount, nUpperLowerCount);//评估奖励项

				return nScore;
			}
		}

		/// <summary>
        /// 评估唯一字符的个数
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
		private static int EvaluateUniqueCharCount(string password)
		{
			if (password.Length < 2)
			{
				return 0;
			}
			else
			{
				// Starts at 1 for the first character of the sorted copy, and each neighbouring
				// pair that differs adds one. So aab sorts to aab, counts 2 and scores 5.
				int nUnique = 1;

				string strUnique = (string)password.Clone();
				// Sorting a char array copy groups equal characters together and leaves the
				// caller's string untouched.
				char[] arrToSort = strUnique.ToCharArray();
				Array.Sort(arrToSort);
				strUnique = new string(arrToSort);

				for (int i = 0; i < strUnique.Length - 1; i++)
				{
					if (strUnique[i] != strUnique[i + 1])
					{
						nUnique++;
					}
				}

				if (nUnique == 1)
				{
					return 0;
				}
				else if (nUnique == 2)
				{
					return 5;
				}
				else
					return 10;
			}
		}

		private static int EvaluateBonus(int upperCount, int lowerCount, int numberCharCount, int specialCharCount, int lowerUpperCount)
		{
			int nScore = 0;

			// The three bonuses stack. Letters with digits give 2, and adding a special character
			// gives 3 more. The last 5 is added only when upper case, lower case, digits and
			// specials all appear.
			if (numberCharCount != 0 && lowerUpperCount != 0)
			{
				nScore += 2;
			}

			if (numberCharCount != 0 && lowerUpperCount != 0 && specialCharCount != 0)
			{
				nScore += 3;
			}

			if (numberCharCount != 0 && upperCount != 0 && lowerCount != 0 && specialCharCount != 0)
			{
				nScore += 5;
			}
			return nScore;
		}

		private static int EvaluateCharTypeLength(int upperCount, int lowerCount, int numberCharCount, int specialCharCount)
		{
			int nScore = 0;

			// Exactly one letter case scores 10, both cases score 20, and no letters score 0.
			if ((upperCount == 0 && lowerCount != 0) || (upperCount != 0 && lowerCount == 0))// 有大写字母，或有小写字母
			{
				nScore += 10;
			}
			else if (upperCount != 0 && lowerCount != 0)//同时有大小写字母
			{
				nScore += 20;
			}

			if (numberCharCount >= 1 && numberCharCount <= 2)
			{
				nScore += 10;
			}

			if (numberCharCount >= 3)
			{
				nScore += 20;
			}

			if (specialCharCount == 1)
			{
				nScore += 10;
			}

			if (specialCharCount > 1)
			{
				nScore += 20;
			}

			return nScore;
		}

        /// <summary>
        /// 评估字符长度
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
		private static int EvaluateLength(string password)
		{
			int nScore = 0;
			// Under 5 characters scores 5, 5 to 7 scores 10, and 8 or more scores 25.
			if (password.Length < 5)
			{
				nScore += 5;
			}
			else if (password.Length > 4 && password.Length < 8)
			{
				nScore += 10;
			}
			else if (password.Length > 7)
			{
				nScore += 25;
			}
			return nScore;
		}

		/// <summary>
		/// Counts every occurrence, not distinct characters, so aaa against the lower-case set
		/// gives 3. Characters in none of the four sets, such as spaces, add to no class count.
		/// </summary>
		private static int CountContain(string password, string strCheck)
		{
			if (string.IsNullOrEmpty(password))
			{
				return 0;
			}
			else
			{
				int nCount = 0;

				for (int i = 0; i <= password.Length - 1; i++)
				{
					if (strCheck.IndexOf(password[i]) > -1)
					{
						nCount++;
					}
				}

				return nCount;
			}
		}

        /// <summary>
        /// 检查密码强弱，通过检测生成密码的强度值
        /// </summary>
        /// <param name="password">要检测的密码字符串</param>
        /// <returns>密码强弱等级</returns>
		public static PasswordCheckResult CheckPassword(string password)
		{
			int nScore = EvaluatePassword(password);
			// Bands are checked from the top down, so the first threshold the score reaches wins;
			// 85 passes 80 but not 90 and gives VeryStrong.
			if (nScore >= 100)
			{
				return PasswordCheckResult.VerySecure;
			}
			else if (nScore >= 90)
			{
				return PasswordCheckResult.Secure;
			}
			else if (nScore >= 80)
			{
				return PasswordCheckResult.VeryStrong;
			}
			else if (nScore >= 65)
			{
				return PasswordCheckResult.Strong;
			}
			else if (nScore >= 50)
			{
				return PasswordCheckResult.Average;
			}
			else if (nScore >= 35)
			{
				return PasswordCheckResult.Weak;
			}
			else
			{
				return PasswordCheckResult.VeryWeak;
			}
		}

		/// <summary>
        /// 检查是否包含大写字母
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
		public static bool ContainUpperCase(string password)
		{
			return CountContain(password, STR_UPPER_CASE) > 0;
		}

		/// <summary>
		/// 检查是否包含小写字母
		/// </summary>
		/// <param name="password"></param>
		/// <returns></returns>
		public static bool ContainLowerCase(string password)
		{
			return CountContain(password, STR_LOWER_CASE) > 0;
		}

		/// <summary>
		/// 检查是否包含小写字母或大写字母
		/// </summary>
		/// <param name="password"></param>
		/// <returns></returns>
		public static bool ContainLowerOrUpper(string password)
		{
			return ContainLowerCase(password) || ContainUpperCase(password);
		}

		/// <summary>
		/// 检查是否包含数字
		/// </summary>
		/// <param name="password"></param>
		/// <returns></returns>
		public static bool ContainNumber(string password)
		{
			return CountContain(password, STR_NUMBER) > 0;
		}

		/// <summary>
		/// 检查是否包含特殊字符
		/// </summary>
		/// <param name="password"></param>
		/// <returns></returns>
		public static bool ContainSpecialChar(string password)
		{
			return CountContain(password, STR_SPECIAL_CHAR) > 0;
		}
    }
}
