/*
 * Defines an exception whose message names the template that failed, optionally wrapping the
 * underlying cause.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MelveVia.Framework.Templating.Api.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class TemplateEvaluationException : Exception
    {
        public TemplateEvaluationException(string template) : base($"Template handling exception for {template}")
        {
        }

        public TemplateEvaluationException(string template, Exception inner) : base($"Template handling exception for {template}", inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, restoring only base Exception state because
        /// the class adds no fields.
        /// </summary>
        protected TemplateEvaluationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

    }
}
