/*
 * A WPF validation rule that accepts an empty string, or a string made only of ASCII letters, and
 * rejects digits, spaces and accented letters.
 */
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;

namespace miniDownloader.ValidateRules
{
    public class NameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string input = value as string;

            // 允许用户删除所有字符（不报错）
            if (input == "")
            {
                return ValidationResult.ValidResult;
            }

            // 只允许字母
            if (!Regex.IsMatch(input, "^[A-Za-z]+$"))
            {
                // The fixed text "Failure" becomes the error content; "Ann1" ends up here because
                // of its digit.
                return new ValidationResult(false, "Failure");
            }

            return ValidationResult.ValidResult;
        }
    }
}
