/*
 * A WPF validation rule that accepts an empty string, or ASCII letters and digits only.
 */
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;


namespace miniDownloader.ValidateRules
{
    public class UsernameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string input = value as string;

            // 允许用户删除所有字符（不报错）
            if (input == "")
            {
                return ValidationResult.ValidResult;
            }

            // 只允许字母和数字
            if (!Regex.IsMatch(input, "^[A-Za-z0-9]+$"))
            {
                // A cleared box shows no error, but "user_1" fails because of its underscore, and
                // "张三" fails because it has non-ASCII letters.
                return new ValidationResult(false, "Failure");
            }

            return ValidationResult.ValidResult;
        }
    }
}
