/*
 * Conditionally requires the decorated value depending on a sibling string property named in the
 * constructor. The movement name is read by reflection and upper-cased; unless it is one of three
 * exempt names, the value must be non-null and, for strings, non-blank.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace ZenbeRio.Validation 
{
    public class InMovementValidation : ValidationAttribute
    {
        private readonly string _movementNameProperty;

        public InMovementValidation(string movementNameProperty)
        {
            _movementNameProperty = movementNameProperty;
        }

        protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        {
            var movementNameProp = validationContext.ObjectType.GetProperty(_movementNameProperty);
            // A misspelled property name surfaces as a validation error on the field instead of an
            // exception.
            if (movementNameProp == null)
            {
                return new ValidationResult($"Unknown property: {_movementNameProperty}");
            }

            var movementName = movementNameProp.GetValue(validationContext.ObjectInstance) as string;

            if (string.IsNullOrWhiteSpace(movementName))
            {
                return new ValidationResult("Movement name is missing for conditional validation.");
            }

            // Upper-casing lets "by road" match the exempt set, but nothing is trimmed, so " By
            // Road" is not exempt and the value becomes required.
            var normalized = movementName.ToUpperInvariant();
            var exemptMovements = new HashSet<string> { "BY ROAD", "BY WAGON", "RETURN" };

            if (!exemptMovements.Contains(normalized))
            {
                if (value == null)
                {
                    // An ErrorMessage set on the attribute replaces this default text.
                    return new ValidationResult(ErrorMessage ?? "Field is required for vessel-based movements.");
                }

                if (value is string str && string.IsNullOrWhiteSpace(str))
                {
                    return new ValidationResult(ErrorMessage ?? "Field is required for vessel-based movements.");
                }
            }

            return ValidationResult.Success;
        }
    }
}
