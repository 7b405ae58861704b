/*
 * Joins failed change results into a message with one line per failure.
 */
using MelveVia.ADSync.Api.Models;
using System.Collections.Generic;
using System.Linq;

namespace MelveVia.ADSync.Manage.Helpers
{
  internal static class FailureMessageHelper
  {
    internal static string CreateFailureMessage(IEnumerable<ObjectChangeResult> failedResults)
    {
      // Each line reads, for example, "Action Delete on object X failed (reason)". Lines are
      // separated by '\n', and an empty input gives an empty string.
      return string.Join('\n', failedResults.Select(failedResult => $"Action {failedResult.ActionType} on object {failedResult.Identifier} failed{GetExceptionMessagePart(failedResult)}"));
    }

    private static string GetExceptionMessagePart(ObjectChangeResult failedResult)
    {
      if (failedResult.Exception != null)
      {
        return $" ({failedResult.Exception.Message})";
      }

      return string.Empty;
    }
  }
}
