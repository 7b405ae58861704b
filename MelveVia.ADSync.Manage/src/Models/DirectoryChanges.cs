/*
 * Bundles change envelopes for one field enum with a delta bookmark.
 */
using System;
using System.Collections.Generic;
using MelveVia.ADSync.Api.Models;

namespace MelveVia.ADSync.Manage.Models
{
    public class DirectoryChanges<T>
        where T:Enum
    {
        /// <summary>
        /// Starts as an empty list, and the bookmark starts at 0.
        /// </summary>
        public  List<ChangeEnvelope<T>> Envelopes { get; set; } = new List<ChangeEnvelope<T>>();
        public int DeltaBookmark { get; set; } = 0;
    }
}
