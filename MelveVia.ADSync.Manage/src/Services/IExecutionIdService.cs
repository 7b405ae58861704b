/*
 * Supplies a Guid for the current execution through GetExecutionId.
 */
using System;

namespace MelveVia.ADSync.Manage.Services
{
    internal interface IExecutionIdService
    {
        Guid GetExecutionId();
    }
}
