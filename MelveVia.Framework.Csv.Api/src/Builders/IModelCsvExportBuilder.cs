/*
 * Contract for gathering rows of T, singly or from a model, and emitting them as text or a stream.
 */
using System.IO;
using MelveVia.Framework.Csv.Api.Models;

namespace MelveVia.Framework.Csv.Api.Builders
{
    public interface IModelCsvExportBuilder<T>
    {
        void AddModel(ModelCsvExport<T> model);

        void AddLine(T line);

        string ToString();

        Stream ToStream();

        void Clear();
    }
}
