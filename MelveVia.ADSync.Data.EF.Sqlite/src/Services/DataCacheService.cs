/*
 * Keeps a cache of tail updates, stored as entities through a repository and keyed by client field
 * and source. Checking out reads the matching rows, maps them to TailUpdate objects and then
 * deletes them, so a checkout consumes what it returns. Adding maps each update to an entity and
 * stores them as one batch. Clearing truncates the changed-identifier, field-changed and
 * tail-update stores.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Data.EF.Models;
using MelveVia.ADSync.Data.EF.Sqlite.Repositories;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Data.EF.Sqlite.Services
{
    public class DataCacheService : IDataCacheService
    {
        private readonly IPreviousTailUpdateRepository _previousTailUpdateRepository;
        private readonly ILogger _log;
        private readonly IMapper _mapper;
        private readonly IChangedIdentifierRepository _changedIdentifierRepository;
        private readonly IFieldChangedRepository _fieldChangedRepository;

        public DataCacheService(
            IPreviousTailUpdateRepository previousTailUpdateRepository,
            IChangedIdentifierRepository changedIdentifierRepository,
            IFieldChangedRepository fieldChangedRepository,
            ILogger log,
            IMapper mapper)
        {
            _changedIdentifierRepository = changedIdentifierRepository;
            _fieldChangedRepository = fieldChangedRepository;
            _previousTailUpdateRepository = previousTailUpdateRepository;
            _log = log;
            _mapper = mapper;
        }

        public async Task<TailUpdate[]> CheckoutPreviousTailUpdatesAsync(string clientField, string[] sources)
        {
            // The delete below uses the same filter, and the read comes first so the caller gets
            // the rows that this call removes.
            var entities = await _previousTailUpdateRepository.GetAsync(pt => pt.ClientField == clientField && sources.Contains(pt.Source));
            // If the repository returns null, the method returns null rather than an empty array.
            var tailUpdates = entities?.Select(pt => _mapper.Map<TailUpdate>(pt)).ToArray();

            await _previousTailUpdateRepository.DeleteAsync(pt => pt.ClientField == clientField && sources.Contains(pt.Source));

            return tailUpdates;
        }

        public async Task AddPreviousTailUpdatesAsync(TailUpdate[] tailUpdates)
        {
            // Errors, including a null array, are logged and not rethrown, so the caller gets no
            // exception and cannot tell whether anything was stored.
            try
            {
                await _previousTailUpdateRepository.AddManyAsync(tailUpdates.Select(pt => MapEntity(pt)).ToArray());
            }
            catch (Exception ex)
            {
                _log.Error(ex, "[DataCacheService] [AddPreviousTailUpdatesAsync] Error when adding previous tail updates.");
            }
        }

        public async Task ClearCacheAsync()
        {
            // One DbContext runs one operation at a time, so the three truncates run in turn.
            await _changedIdentifierRepository.Truncate();
            await _fieldChangedRepository.Truncate();
            await _previousTailUpdateRepository.Truncate();
        }

        /// <summary>
        /// Maps one TailUpdate to its stored entity form; AddPreviousTailUpdatesAsync calls it for
        /// each item.
        /// </summary>
        private PreviousTailUpdateEntity MapEntity(TailUpdate source)
        {
            return _mapper.Map<PreviousTailUpdateEntity>(source);
        }
    }
}
