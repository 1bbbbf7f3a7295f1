// Stands in for Castle.Components.Validator (not served on NuGet). The code only marks a property with
// [ValidateIsUnique]; Castle ran such validators only for ActiveRecordValidationBase records, and the
// records here derive from ActiveRecordBase, so the mark is never checked.
using System;

namespace Castle.Components.Validator
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ValidateIsUniqueAttribute : Attribute
    {
        public ValidateIsUniqueAttribute() { }
        public ValidateIsUniqueAttribute(string errorMessage) { ErrorMessage = errorMessage; }
        public string ErrorMessage { get; set; }
    }
}
