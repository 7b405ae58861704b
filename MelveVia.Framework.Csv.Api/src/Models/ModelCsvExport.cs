/*
 * Holds the export rows of type T and takes the column names from T's public properties by
 * reflection.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelveVia.Framework.Csv.Api.Models
{
    public class ModelCsvExport<T>
    {

        private List<T> lines = new List<T>();

        /// <summary>
        /// Rebuilt through reflection on every read, so each access returns a new array.
        /// </summary>
        public string[] Columns => this.GetColumns();

        private string[] GetColumns()
        {
            return (from c in typeof (T).GetProperties()
                    select c.Name).ToArray();
        }

        public List<T> Lines
        {
            get => this.lines;
            set => this.lines = value;
        }

    }
}
