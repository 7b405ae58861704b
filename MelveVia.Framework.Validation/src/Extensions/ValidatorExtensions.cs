/*
 * Runs a validator asynchronously, writes every failure message to the given logger at the chosen
 * level (Error by default), then throws a ValidationException carrying those failures when the
 * result is invalid.
 */
using MelveVia.Framework.Validation;
using Serilog;
using Serilog.Events;
using System.Threading.Tasks;
using FluentValidation;
using System.Collections.Generic;
using System;
using FluentValidation.Results;

namespace MelveVia.Framework.Validation.Extensions
{
    /// <summary>
    /// Validator Extensions
    /// </summary>
    public static class ValidatorExtensions
    {
        /// <summary>
        /// Async extension to validate, log and throw 
        /// </summary>
        /// <exception cref="ValidationException"></exception>
        public static async Task ValidateLogAndThrowAsync<T>(this IValidator<T> instance, T source, ILogger log, LogEventLevel logLevel = LogEventLevel.Error)
        {
            var result = await instance?.ValidateAsync(source);
            // A null result falls back to an empty list, so nothing is logged and no exception is
            // thrown.
            var errors = result?.Errors ?? new List<ValidationFailure>();
            foreach (var error in errors)
            {
                log.Write(logLevel, error.ErrorMessage);
            }
            // Throwing comes after the loop so that every failure is logged first.
            if (result != null && result.IsValid == false)
            {
                throw new ValidationException(MelveVia.Framework.Constants.Locale.Exceptions.Validation.ErrorsOccured, result.Errors);
            }
        }
    }
}
