/*
 * Extends FluentValidation's validator contract with an asynchronous delegate that takes an object
 * and a string and yields strings.
 */
using FluentValidation;
using FluentValidation.Results;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveVia.Framework.Validation
{
    /// <summary>
    /// Because T is contravariant, a validator for a base type can serve where one for a derived
    /// type is expected.
    /// </summary>
    public interface IUiValidator<in T> : IValidator<T>
    {
        Func<object, string, Task<IEnumerable<string>>> ValidateValue { get; }
    }
}
