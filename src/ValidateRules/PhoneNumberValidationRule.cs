/*
 * Validates a mobile number for WPF bindings. Unlike the other rules, an empty or null value fails
 * here, and the messages are in Chinese.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace miniDownloader.ValidateRules
{
    public class PhoneNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string phoneNumber = value as string;

            if (string.IsNullOrEmpty(phoneNumber))
                return new ValidationResult(false, "手机号不能为空");

            // 简单的手机号正则（以大陆手机号为例）
            if (!Regex.IsMatch(phoneNumber, @"^1[3-9]\d{9}$"))
                return new ValidationResult(false, "请输入有效的11位手机号");

            return ValidationResult.ValidResult;
        }
    }
}
