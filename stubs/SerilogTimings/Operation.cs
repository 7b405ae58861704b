// Stand-in for the SerilogTimings package, which can't be had here: only the members the code calls.
// An operation times itself from Begin and, once, writes "<description> completed|abandoned in <ms> ms"
// through Serilog, with the enriched properties and the exception set on it.
using System.Diagnostics;
using Serilog;
using Serilog.Events;

namespace SerilogTimings
{
    public sealed class Operation : IDisposable
    {
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private readonly LogEventLevel _level;
        private readonly string _messageTemplate;
        private readonly object[] _args;
        private readonly bool _completeOnDispose;
        private ILogger _logger;
        private Exception _exception;
        private bool _written;

        internal Operation(ILogger logger, LogEventLevel level, string messageTemplate, object[] args, bool completeOnDispose)
        {
            _logger = logger;
            _level = level;
            _messageTemplate = messageTemplate;
            _args = args;
            _completeOnDispose = completeOnDispose;
        }

        public void EnrichWith(string propertyName, object value, bool destructureObjects = false)
            => _logger = _logger.ForContext(propertyName, value, destructureObjects);

        public void Complete(string resultPropertyName, object result, bool destructureObjects = false)
        {
            EnrichWith(resultPropertyName, result, destructureObjects);
            Write("completed");
        }

        public void SetException(Exception exception) => _exception = exception;

        public void Dispose() => Write(_completeOnDispose ? "completed" : "abandoned");

        private void Write(string outcome)
        {
            if (_written)
                return;
            _written = true;
            _logger.Write(_level, _exception, _messageTemplate + " {Outcome} in {Elapsed:0.0} ms",
                [.. _args, outcome, _stopwatch.Elapsed.TotalMilliseconds]);
        }
    }

    public sealed class LevelledOperation
    {
        private readonly ILogger _logger;
        private readonly LogEventLevel _level;

        internal LevelledOperation(ILogger logger, LogEventLevel level)
        {
            _logger = logger;
            _level = level;
        }

        /// <summary>Starts an operation that is abandoned unless completed before it is disposed.</summary>
        public Operation Begin(string messageTemplate, params object[] args) => new(_logger, _level, messageTemplate, args, false);
    }
}

namespace SerilogTimings.Extensions
{
    public static class LoggerOperationExtensions
    {
        public static LevelledOperation OperationAt(this ILogger logger, LogEventLevel level) => new(logger, level);

        /// <summary>Times a block at Information; disposing it completes it.</summary>
        public static IDisposable TimeOperation(this ILogger logger, string messageTemplate, params object[] args)
            => new Operation(logger, LogEventLevel.Information, messageTemplate, args, true);
    }
}
