/*
 * Holds the object QueueRecordConverter deserializes from a record's XML.
 */
namespace MelveVia.ADSync.Manage.Converters
{
    internal class QueueRecordConversionResult<T>
    {
        public T? Value { get; set; }
    }
}
