using FluentValidation;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace MelveVia.Framework.Validation
{
    /// <summary>
    /// Validator that works with fluent validation UI
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class UiValidatorBase<T> : AbstractValidator<T>, IUiValidator<T>
    {
        /// <summary>
        /// Validate the value based on object using AbstractValidator in msdocs
        /// </summary>
        public Func<object, string, Task<IEnumerable<string>>> ValidateValue => async (model, propertyString) =>
            {
                // IncludeProperties limits validation to rules for the named property, so other
                // invalid fields of the model produce no messages here. The cast throws if model
                // is not a T.
                var result = await ValidateAsync(
                    ValidationContext<T>.CreateWithOptions(
                        (T)model, 
                        v => v.IncludeProperties(propertyString)));
                // Valid input yields an empty sequence, never null, so callers can enumerate
                // unconditionally.
                if (result.IsValid)
                    return Array.Empty<string>();
                return result.Errors.Select(e => e.ErrorMessage);
            };
    }
}
